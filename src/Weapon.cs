/*
 * Base class for weapons. Each frame it runs an Idle/Attack state machine, and it registers with
 * RecordManager so its state can be rewound. Attack switches to Attack, reads bonuses from a
 * parent CharController and sets a countdown that UpdateAttack drains back to Idle. Subclasses
 * override UpdateIdle, UpdateAttack and Attack and call the base versions. Trigger contacts during
 * an attack either rewind the player or damage a monster, depending on tags. GetRecordData
 * captures local position, state and the countdown as setters for replay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum WeaponState
{
    Idle,
    Attack
}

public class Weapon : MonoBehaviour, IRecordableObject
{
    [SerializeField] protected float m_AttackDuration = 0.6f;

    [SerializeField] protected float m_Damage = 1;

    private WeaponState m_State;
    public WeaponState State { get { return m_State; } }

    /// <summary>
    /// Both bonuses are copied from the parent CharController at each Attack.
    /// </summary>
    protected float m_AttackBonus;

    private float m_SpeedBonus;

    // barre que l'on utilise pour quand l'attaque est lancée
    protected float m_AttackTime;

    /// <summary>
    /// Effective duration; 0.6 with a 0.2 speed bonus gives 0.4.
    /// </summary>
    public float AttackDuration { get { return m_AttackDuration - m_SpeedBonus; } }

    protected IMovable m_Movable;

    private BillboardGraphics m_Graphics;

    [SerializeField]
    private bool m_IsFossBinal;
    public bool FossBinal { get { return m_IsFossBinal; } }

    // Start is called before the first frame update
    protected void Start()
    {
        m_State = WeaponState.Idle;
        // RecordManager.Instance must exist by the time this Start runs.
        RecordManager.Instance.RegisterRecordableObject(this);
        m_Movable = GetComponentInParent<IMovable>();
        m_Graphics = GetComponent<BillboardGraphics>();
        if (m_Graphics != null)
        {
            // When BillboardGraphics is present, an IMovable parent is required because its
            // transform becomes the billboard target.
            m_Graphics.SetTarget(m_Movable.transform);
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_State)
        {
            case WeaponState.Idle:
                UpdateIdle();
                break;

            case WeaponState.Attack:
                UpdateAttack();
                break;
        }
    }

    protected virtual void UpdateIdle()
    {
    }

    protected virtual void UpdateAttack()
    {
        m_AttackTime -= Time.deltaTime;
        // Returns to Idle on the first frame the countdown reaches zero or below.
        if (m_AttackTime <= 0)
        {
            SetState(WeaponState.Idle);
        }
    }

    public virtual void Attack()
    {
        if (m_State == WeaponState.Idle)
        {
            SetState(WeaponState.Attack);

            CharController player = GetComponentInParent<CharController>();

            if(player != null)
            {
                m_SpeedBonus = player.AttackSpeedBonus;
                m_AttackBonus = player.AttackBonus;
            }
            
            // The extra 0.1 s puts m_AttackTime above AttackDuration at first, which subclasses
            // use as a lead-in; 0.6 with no bonus starts the countdown at 0.7.
            m_AttackTime = (m_AttackDuration - m_SpeedBonus) + 0.1f;
        }
    }

    public virtual RecordData GetRecordData(int step)
    {
        RecordData baseData = new RecordData(step);
        baseData.gameObject = gameObject;
        baseData.position = transform.localPosition;
        // State is stored as an int to fit the int setter list, and SetState(int) casts it back.
        ParameterSetter<int> stateSetter = new ParameterSetter<int>(SetState, (int)m_State);
        baseData.intSetter.Add(stateSetter);

        // The countdown is saved only mid-attack, so an idle snapshot carries no countdown.
        if(m_State == WeaponState.Attack)
        {
            ParameterSetter<float> attackTimeSetter = new ParameterSetter<float>(SetAttackTime, m_AttackTime);
            baseData.floatSetter.Add(attackTimeSetter);
        }

        return baseData;
    }

    private void SetAttackTime(float time)
    {
        m_AttackTime = time;
    }

    protected void SetState(WeaponState state)
    {
        m_State = state;

        if (m_Graphics != null)
        {
            // Billboard graphics run only while the weapon is not attacking.
            if (m_State == WeaponState.Attack)
            {
                GetComponent<BillboardGraphics>().enabled = false;
            }
            else
            {
                GetComponent<BillboardGraphics>().enabled = true;
            }
        }
    }

    private void SetState(int state)
    {
        SetState((WeaponState)state);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Si la weapon est ennemie , elle peut enlever des points au joueur
        if (m_State == WeaponState.Attack)
        {
            // Player hits count only at time scale 1, so none land while time is slowed or
            // stopped.
            if (gameObject.tag == "Monster" && other.tag == "Player" && Mathf.Approximately(Time.timeScale, 1))
            {
                other.GetComponentInChildren<ParticleSystem>().Play();

                // Si l'arme possède les effets de Fossbinal
                if (m_IsFossBinal)
                {
                    // Money is saved before the rewind call that follows.
                    other.GetComponent<CharController>().SaveMoney();
                }

                RecordManager.Instance.BackInTimeSeconds(m_Damage, m_IsFossBinal);
            }
            // Si la weapon est celle du joueur, elle peut enlever des points au monstre
            else if (gameObject.tag != "Monster" && other.tag == "Monster")
            {
                // On récupère la liste des scripts du monstre
                MonsterIA ia = other.GetComponent<MonsterIA>();
                if(ia != null)
                {
                    Vector3 dist = other.transform.position - transform.position;
                    // Damage adds the truncated base and bonus, so 1.9 and 1.5 give 1 + 1 = 2.
                    // Knockback is the flat x,z direction from the weapon to the monster.
                    ia.Damage((int)m_Damage + (int) m_AttackBonus, new Vector2(dist.x, dist.z).normalized);
                }
            }
        }
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public void SmoothMove(Vector3 position)
    {
        // Stopping by name lets a new move replace one in progress; StopCoroutine(string) only
        // finds coroutines started with the string overload, as on the next line.
        StopCoroutine("SmoothMoveCoroutine");
        StartCoroutine("SmoothMoveCoroutine",position);
    }

    private IEnumerator SmoothMoveCoroutine(Vector3 position)
    {
        Vector3 currentPos = this.transform.localPosition;
        // Each of the ten steps waits at least 0.002 s realtime. The last step lerps to 1, so
        // the object ends at position.
        for (int i = 0; i < 10; i++)
        {
            this.transform.localPosition = Vector3.Lerp(currentPos,position,(i+1)/10.0f);
            yield return new WaitForSecondsRealtime(0.002f);
        }
    }
}
