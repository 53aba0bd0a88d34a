/*
 * Drives an enemy through idle wandering, chasing, attacking, hit stun and death, choosing each
 * change from its distance to the object tagged Player. Update measures that distance, registers
 * or unregisters the monster with RecordManager and with MusicManager's monster count using
 * separate enter and leave radii, runs the check for the current state, and then moves by m_Move.
 * ChangeState is where the four state coroutines are stopped by name and the one for the new state
 * is started, and while that coroutine runs it writes m_Move. Damage puts the monster into
 * HITSTUN, whose coroutine ends in DEAD or IDLE. GetRecordData captures state and health so that a
 * rewind can replay them through ChangeState(int) and SetHealth.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UIElements;

public class MonsterIA : IMovable, IRecordableObject
{
    /// <summary>
    /// Starts as NONE so that the ChangeState(IDLE) call in Start counts as a change and actually
    /// starts the idle behaviour.
    /// </summary>
    private MonsterState m_State = MonsterState.NONE;
    /// <summary>
    /// Planar direction handed to Move every frame. The chasing and attack coroutines map its x to
    /// world x and its y to world z.
    /// </summary>
    private Vector2 m_Move = Vector2.zero;
    private GameObject m_Player;

    private Weapon m_Weapon;

    /// <summary>
    /// Each IdleCoroutine cycle walks in a random direction for m_IdleTimeMoving seconds and then
    /// stands still for m_IdleTimeStoped seconds.
    /// </summary>
    [SerializeField]
    private float m_IdleTimeMoving = 2f;
    [SerializeField]
    private float m_IdleTimeStoped = 1f;
    /// <summary>
    /// Seconds between re-aims while chasing, so the heading can lag the player's real position by
    /// up to this long.
    /// </summary>
    [SerializeField]
    private float m_ChasingDirectionUpdateFreq = 0.1f;

    /// <summary>
    /// The monster starts chasing when closer than this and stops only beyond this plus 0.5. With
    /// the default of 6, it starts below 6 and stops above 6.5.
    /// </summary>
    [SerializeField]
    private float m_DistanceToChase = 6f;

    [SerializeField]
    private float m_DistanceToAttack = 1f;
    [SerializeField]
    private float m_WaitBeforeAttack = 0.3f;

    /// <summary>
    /// HitstunCoroutine waits m_HitStunLaunchTime with the knockback direction and speed still
    /// applied. It then resets the speed and waits m_HitStunWaitingTime before choosing death or
    /// idle, which is 0.5 s in total with the defaults.
    /// </summary>
    [SerializeField]
    private float m_HitStunLaunchTime = 0.3f;

    [SerializeField]
    private float m_HitStunWaitingTime = 0.2f;

    [SerializeField]
    private float m_LaunchSpeed = 8f;

    [SerializeField]
    private int m_MaxHealth = 2;

    [SerializeField]
    private int m_MoneyLoot = 10;

    /// <summary>
    /// Set to m_MaxHealth in Start, lowered by Damage, and overwritten by SetHealth when a rewind
    /// replays a record.
    /// </summary>
    private int m_CurrentHealth;

    /// <summary>
    /// When true, IDLE only zeroes m_Move and starts no IdleCoroutine, so the monster stands still
    /// until the player comes near.
    /// </summary>
    [SerializeField]
    private bool m_StopOnIdle = false;

    /// <summary>
    /// True while this monster is counted in MusicManager.NumberOfMonsters. It ensures each
    /// increment is matched by exactly one decrement.
    /// </summary>
    private bool m_SoundRegistered = false;

    /// <summary>
    /// True while this monster is in RecordManager's list. It lets Update register or unregister it
    /// once per crossing of the range.
    /// </summary>
    private bool m_RecordRegistered = false;

    private bool m_ShouldAttack = false;

    /// <summary>
    /// Spawn position captured in Start. HitstunCoroutine uses it as the centre of its teleport
    /// area.
    /// </summary>
    private Vector3 m_BasePos;

    [Header("SOUNDS")]
    [SerializeField]
    private AudioClip m_soundHurt;
    [SerializeField]
    private AudioClip m_soundDeath;
    [SerializeField]
    private AudioClip m_soundChase;

    public float HealthRatio
    {
        // The cast to float avoids integer division. For example, 1 health out of 2 gives 0.5
        // rather than 0.
        get { return (float)m_CurrentHealth / m_MaxHealth; }
    }

    // Start is called before the first frame update
    void Start()
    {
        base.Start();
        m_CurrentHealth = m_MaxHealth;

        m_Player = GameObject.FindGameObjectWithTag("Player");
        m_Weapon = GetComponentInChildren<Weapon>();

        m_BasePos = transform.position;

        // Because m_State is still NONE here, this call passes the change check and starts the
        // idle behaviour.
        ChangeState(MonsterState.IDLE);
    }

    private void UpdateIdle(float distanceToPlayer)
    {
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Collider>().isTrigger = false; 
        // Switching state only starts the new state's coroutine; the distance checks run again
        // next frame through Update.
        if (distanceToPlayer < m_DistanceToChase)
        {
            ChangeState(MonsterState.CHASING);
            return;
        }
    }

    private void UpdateChasing(float distanceToPlayer)
    {   
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Collider>().isTrigger = false;
        // Between m_DistanceToChase and m_DistanceToChase + 0.5 the monster keeps chasing, so a
        // player standing at the boundary does not make it flip every frame.
        if (distanceToPlayer > (m_DistanceToChase + 0.5f)) // +0.5f is to avoid reopening
        {
            ChangeState(MonsterState.IDLE);
            return;
        }

        else if (distanceToPlayer < m_DistanceToAttack)
        {
            ChangeState(MonsterState.ATTACK);
            return;
        }

    }

    private void UpdateAttack(float distanceToPlayer)
    { 
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Collider>().isTrigger = false;
        // With the default m_DistanceToAttack of 1, the monster goes back to chasing only once the
        // player is beyond 1.5.
        if (distanceToPlayer > (m_DistanceToAttack + 0.5f)) // same for attack to chasing
        {
            ChangeState(MonsterState.CHASING);
        }
    }


    // wrapping to allow state to be changed from the recorder
    private void ChangeState(int i)
    {
        // Takes an int so it fits the Void_D_T<int> setter that GetRecordData builds. The recorded
        // value is cast back to MonsterState here.
        ChangeState((MonsterState)i);
    }
    /// <summary>
    /// Does nothing when the state is unchanged, so repeated calls never restart a running
    /// coroutine. A request for NONE is turned into IDLE.
    /// </summary>
    private void ChangeState(MonsterState state)
    {
        if (state != m_State)
        {
            if(state == MonsterState.NONE)
            {
                ChangeState(MonsterState.IDLE);
                return;
            }
            
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Collider>().isTrigger = false;
            // HITSTUN is skipped because Damage calls ChangeSpeed with the launch speed just
            // before this, and that speed must last through the stun.
            if (state != MonsterState.HITSTUN)
                ResetSpeed();

            // Leaving DEAD, for example when a rewind replays an earlier state, undoes the death
            // setup below. It shows the billboard and the weapon again, restores solid physics,
            // stands the monster upright and resets the material.
            if (m_State == MonsterState.DEAD)
            {
                GetComponentInChildren<BillboardGraphics>().enabled = true;
                Weapon weap = GetComponentInChildren<Weapon>();

                if(weap != null)
                    weap.gameObject.GetComponent<Renderer>().enabled = true;

                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Collider>().isTrigger = false;

                transform.rotation = Quaternion.identity;

                TintSpritePop();

            } 

            // Stopping coroutines by string only affects coroutines started by string, which is
            // how each state coroutine below is started.
            m_State = state;
            m_ShouldAttack = false;
            StopCoroutine("IdleCoroutine");
            StopCoroutine("ChasingCoroutine");
            StopCoroutine("AttackCoroutine");
            StopCoroutine("HitstunCoroutine");

            switch (m_State)
            {
                case MonsterState.IDLE:
                    m_Move = Vector2.zero;
                    if (!m_StopOnIdle)
                        StartCoroutine("IdleCoroutine");
                    break;

                case MonsterState.CHASING:
                    
                    StartCoroutine("ChasingCoroutine");
                    break;

                case MonsterState.ATTACK:
                    m_ShouldAttack = true;
                    StartCoroutine("AttackCoroutine");
                    break;

                case MonsterState.HITSTUN:
                    StartCoroutine("HitstunCoroutine");
                    break;

                case MonsterState.NONE:
                    break;

                case MonsterState.DEAD:


                    // Emits m_MoneyLoot particles from the child ParticleSystem and plays the coin
                    // sound with m_MoneyLoot / 2f as its first argument (5 for the default loot of
                    // 10). It then starts the glow and fade-out.
                    if (transform.childCount > 0) // prevent crash when unity stop (beacause with recorder monster ia doesnt get destroy ...)
                    {
                        GetComponentInChildren<BillboardGraphics>().enabled = false;
                        Weapon weap = GetComponentInChildren<Weapon>();

                        if(weap != null)
                            weap.gameObject.GetComponent<Renderer>().enabled = false;

                        ParticleSystem moneyEmitter = GetComponentInChildren<ParticleSystem>();

                        moneyEmitter.Emit(m_MoneyLoot);
                        SoundController.Instance.PlaySoundCoin(m_MoneyLoot / 2f, 1f, gameObject);
                        StartCoroutine("TintSpriteDeadCoroutine");
                    }

                    // The loot is added to the player's CharController each time DEAD is entered.
                    m_Player.GetComponent<CharController>().AddMoney(m_MoneyLoot);

                    // The corpse becomes a kinematic trigger, so it neither blocks nor gets pushed
                    // by other bodies.
                    GetComponent<Rigidbody>().isKinematic = true;
                    GetComponent<Collider>().isTrigger = true;

                    // Update returns early while DEAD, so the monster is not registered again
                    // until it leaves DEAD.
                    m_RecordRegistered = false;
                    RecordManager.Instance.UnregisterRecordableObject(this);

                    // Decrements only if this monster was counted, so the count stays balanced
                    // with the increments in Update.
                    if (m_SoundRegistered)
                    {
                        MusicManager.Instance.NumberOfMonsters--;
                        m_SoundRegistered = false;
                    }
                    break;
            }
        }
    }

    private IEnumerator ChasingCoroutine()
    {

        // The chase sound plays once, each time the chasing state is entered.
        if (m_soundChase != null)
        {
            SoundController.Instance.PlaySound(m_soundChase, gameObject, 1f, false);
        }

        while (true)
        {
            // Scaled waits do not advance while timeScale is 0, so the loop polls every 0.1 s of
            // real time until the game resumes.
            while (Time.timeScale == 0)
                yield return new WaitForSecondsRealtime(0.1f);

            if (m_State != MonsterState.CHASING)
                yield return null;

            // Height is dropped before normalising. For example, a player offset of (3, 5, 4)
            // gives the direction (0.6, 0.8).
            Vector3 dirToPlayer = m_Player.transform.position - transform.position;
            m_Move = new Vector2(dirToPlayer.x, dirToPlayer.z).normalized;

            yield return new WaitForSeconds(m_ChasingDirectionUpdateFreq);
        }
    }

    private IEnumerator IdleCoroutine()
    {
        while (true)
        {
            while (Time.timeScale == 0)
                yield return new WaitForSecondsRealtime(0.1f);

            // Normalising a random point in the unit circle gives a random heading of length 1.
            m_Move = Random.insideUnitCircle.normalized;
            yield return new WaitForSeconds(m_IdleTimeMoving);

            if (m_State != MonsterState.IDLE)
                yield return null;

            m_Move = Vector2.zero;
            yield return new WaitForSeconds(m_IdleTimeStoped);

            if (m_State != MonsterState.IDLE)
                yield return null;
        }
    }

    private IEnumerator AttackCoroutine()
    {
        while (true)
        {
            while (Time.timeScale == 0)
                yield return new WaitForSecondsRealtime(0.1f);

            if (m_State != MonsterState.ATTACK)
                yield return null;

            // Each attack cycle works in four steps. The monster stands still for
            // m_WaitBeforeAttack, aims at the player, takes one Move step that way, and triggers
            // the weapon. It then waits the weapon's AttackDuration before the next cycle.
            m_Move = Vector2.zero;

            yield return new WaitForSeconds(m_WaitBeforeAttack);
            if (m_State != MonsterState.ATTACK)
                yield return null;

            m_ShouldAttack = true;

            Vector3 dirToPlayer = m_Player.transform.position - transform.position;
            m_Move = new Vector2(dirToPlayer.x, dirToPlayer.z).normalized;

            Move(m_Move);
            m_Weapon.Attack();
            yield return new WaitForSeconds(m_Weapon.AttackDuration);

            if (m_State != MonsterState.ATTACK)
                yield return null;

            m_ShouldAttack = false;

        }
    }

    private IEnumerator HitstunCoroutine()
    {
        while (Time.timeScale == 0)
            yield return new WaitForSecondsRealtime(0.1f);

        // During this wait m_Move still holds the hit direction set by Damage at the launch speed,
        // so the monster slides back.
        yield return new WaitForSeconds(m_HitStunLaunchTime);
        if (m_State != MonsterState.HITSTUN)
            yield return null;
        m_Move = Vector2.zero;

        ResetSpeed();
        if (m_soundHurt != null)
            SoundController.Instance.PlaySound(m_soundHurt, gameObject, 1f, false);

        // When m_Weapon.FossBinal is true, the monster is placed at a random XZ point within 6
        // units of m_BasePos. A new point is drawn until it is at least 2.5 units from the player.
        if (m_Weapon.FossBinal)
        {
            Vector2 rand = Random.insideUnitCircle * 6;
            transform.position = m_BasePos + new Vector3(rand.x, 0f, rand.y);
            while (Vector3.Distance(transform.position,GameObject.FindGameObjectWithTag("Player").transform.position) < 2.5f)
            {
                rand = Random.insideUnitCircle * 6;
                transform.position = m_BasePos + new Vector3(rand.x, 0f, rand.y);
            }
        }

        yield return new WaitForSeconds(m_HitStunWaitingTime);
        if (m_State != MonsterState.HITSTUN)
            yield return null;


        // Health at or below zero is clamped to 0, the kill count is raised and the monster dies.
        // Otherwise it returns to IDLE, and Update picks the next state from distance.
        if (m_CurrentHealth <= 0)
        {
            m_CurrentHealth = 0;
            if (m_soundDeath != null)
                SoundController.Instance.PlaySound(m_soundDeath, gameObject, 1f, false);

            HudManager.Instance.MonsterKill++;
            ChangeState(MonsterState.DEAD);
        }
        else
        {
            ChangeState(MonsterState.IDLE);
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Dead monsters skip every per-frame step, including record and sound registration.
        if (m_State == MonsterState.DEAD)
            return;

        // Resets the fade applied by TintSpriteDeadCoroutine, so a monster brought back by a
        // rewind is fully visible.
        GetComponentInChildren<Renderer>().material.SetFloat("_alpha", 1f);

        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<Collider>().isTrigger = false;

        // This single distance drives every range check below and the state checks.
        float distanceToPlayer = Vector3.Distance(transform.position, m_Player.transform.position);

        // add to records when reaching X dist from player, remove from records if too far
        if (!m_RecordRegistered && distanceToPlayer < 50f)
        {
            // The monster joins the recorder within 50 units and leaves it beyond 55. The 5-unit
            // gap stops it toggling at the edge.
            RecordManager.Instance.RegisterRecordableObject(this);
            m_RecordRegistered = true;
        }
        else if (m_RecordRegistered && distanceToPlayer > 55f)
        {
            RecordManager.Instance.UnregisterRecordableObject(this);
            m_RecordRegistered = false;
        }

        // add to sound when near, remove when far
        if (!m_SoundRegistered && distanceToPlayer < 7f)
        {
            // The monster counts toward music within 7 units and stops counting beyond 9.
            // MusicManager switches to fight music from 2 counted monsters.
            MusicManager.Instance.NumberOfMonsters++;
            m_SoundRegistered = true;
        }
        else if (m_SoundRegistered && distanceToPlayer > 9f)
        {
            MusicManager.Instance.NumberOfMonsters--;
            m_SoundRegistered = false;
        }

        switch (m_State)
        {
            case MonsterState.IDLE:
                UpdateIdle(distanceToPlayer);
                break;

            case MonsterState.CHASING:
                UpdateChasing(distanceToPlayer);
                break;
            case MonsterState.ATTACK:
                UpdateAttack(distanceToPlayer);
                break;

            case MonsterState.DEAD:
            case MonsterState.NONE:
                Debug.LogError("IMPOSSIBRU!");
                break;
        }

        // to avoid very far horde
        if(distanceToPlayer <= 20f)
            Move(m_Move);
    }

    /// <summary>
    /// Hits are ignored during HITSTUN and DEAD, which gives a window of immunity. With the default
    /// 2 health and damage of 1, the first hit stuns the monster and it returns to idle, while a
    /// second hit leaves 0 health and the stun ends in DEAD.
    /// </summary>
    public void Damage(int i, Vector2 direction)
    {
        if (m_State == MonsterState.HITSTUN || m_State == MonsterState.DEAD)
            return;

        m_CurrentHealth -= i;
        StartCoroutine(TintSpriteCoroutine());
        RecordManager.Instance.QuickPause();
        CameraController.Instance.CameraShake(0.2f, 0.9f, 5f);
        // The hit direction becomes m_Move and the speed is raised before the state change,
        // because ChangeState skips ResetSpeed for HITSTUN.
        m_Move = direction;
        ChangeSpeed(m_LaunchSpeed);
        ChangeState(MonsterState.HITSTUN);
    }

    /// <summary>
    /// Used as the recorder's health setter. Only a value below 0 forces DEAD; exactly 0 does not.
    /// </summary>
    private void SetHealth(int health)
    {
        m_CurrentHealth = health;
        if(health < 0)
        {
            ChangeState(MonsterState.DEAD);
        }
    }

    /// <summary>
    /// Records position, state and health. The state setter is added before the health setter, so a
    /// replay runs ChangeState before SetHealth.
    /// </summary>
    public RecordData GetRecordData(int currentStep)
    {
        RecordData res = new RecordData(currentStep);
        res.gameObject = this.gameObject;
        res.position = transform.position;

        ParameterSetter<int> stateSetter = new ParameterSetter<int>(ChangeState, (int)m_State);
        res.intSetter.Add(stateSetter);

        ParameterSetter<int> healthSetter = new ParameterSetter<int>(SetHealth, m_CurrentHealth);
        res.intSetter.Add(healthSetter);
        

        return res;
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    /// <summary>
    /// RecordManager calls this for each replayed record. It stops and clears the child particles,
    /// zeroes the movement and the pending death fade, and glides the monster to the recorded
    /// position.
    /// </summary>
    public void SmoothMove(Vector3 position)
    {
        
        GetComponentInChildren<ParticleSystem>().Stop();
        GetComponentInChildren<ParticleSystem>().Clear();
      
        m_Move = Vector3.zero;
        StartCoroutine("SmoothMoveCoroutine", position);
        StopCoroutine("TintSpriteDeadCoroutine");
    }

    private IEnumerator SmoothMoveCoroutine(Vector3 position)
    {
        Vector3 currentPos = transform.position;

        for (int i = 0; i < 10; ++i)
        {
            // Ten steps of 0.002 s real time with factors 0.1 to 1. Velocity is zeroed each step
            // so physics doesn't carry the body along.
            transform.position = Vector3.Lerp(currentPos, position, (i + 1) / 10f);
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            yield return new WaitForSecondsRealtime(0.002f);
        }
    }

    /// <summary>
    /// Shows a red glow for 0.2 s of real time, so it still ends during the near-zero timeScale set
    /// by QuickPause.
    /// </summary>
    private IEnumerator TintSpriteCoroutine()
    {
        Material m = GetComponentInChildren<Renderer>().material;
        
        m.SetFloat("_glow", 1);
        m.SetColor("_glowColor", Color.red);
        
        yield return new WaitForSecondsRealtime(0.2f);

        m.SetFloat("_glow", 0);
        m.SetColor("_glowColor", Color.white);
    }

    /// <summary>
    /// The glow rises from 0 to 0.95 in 20 steps of 0.01 s real time, then alpha fades from 1 to
    /// near 0 in 100 steps. While timeScale is 0, glow steps pass without waiting and the fade is
    /// not run.
    /// </summary>
    private IEnumerator TintSpriteDeadCoroutine()
    {
        Material m = GetComponentInChildren<Renderer>().material;

        m.SetColor("_glowColor", Color.white);

        for (float i = 0; i < 1; i += 0.05f)
        {
            if (Time.timeScale > 0f)
            {
                m.SetFloat("_glow", i);
                yield return new WaitForSecondsRealtime(0.01f);
            }
        }

        if (Time.timeScale > 0f)
        {
            for (float i = 0; i < 1; i += 0.01f)
            {
                m.SetFloat("_alpha", 1 - i);
                yield return new WaitForSecondsRealtime(0.01f);
            }
        }
    }

    /// <summary>
    /// Restores the normal look of the material when the monster leaves DEAD.
    /// </summary>
    private void TintSpritePop()
    {
        Material m = GetComponentInChildren<Renderer>().material;
        m.SetFloat("_alpha", 1);
        m.SetFloat("_glow", 0);
        m.SetColor("_glowColor", Color.white);
    }
}
