/*
 * Drives the player character by reading gameplay input each frame and feeding it to the IMovable
 * base for movement, and by handling attack, dash, rewind and use actions through PlayerInput
 * callbacks, while keeping money, debt and shop bonuses. Chests and shops register themselves
 * while the player stands in their triggers, and a Use press opens the chest or buys from the
 * shop. Start builds the input map, hides the dash trail and registers with RecordManager, whose
 * snapshots carry position and money through GetRecordData, SetMoney and SmoothMove.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class CharController : IMovable, PlayerInput.IGameplayActions, IRecordableObject
{
    public float AttackSpeedBonus { get { return m_AttackSpeedBonus; } }
    public float AttackBonus { get { return m_AttackBonus; } }
    public bool CanDash { get { return m_IsDashEnabled; } }

    private Vector2 m_Move = Vector2.zero;
    private PlayerInput m_ControlInput;
    private bool isInputting = false;

    private Chest m_Chest;

    private ShopEvent m_Shop;
    /// <summary>
    /// Purchases add to m_Debt instead of lowering m_Money, so restoring m_Money from a snapshot
    /// does not refund them; the spendable balance is Money.
    /// </summary>
    private int m_Money = 0;
    private int m_Debt = 0;
    private float m_AttackSpeedBonus = 0f;
    private float m_AttackBonus = 0f;

    [SerializeField]
    private float m_DashCooldownBase = 2f;
    private bool m_IsDashEnabled = false;
    private bool m_IsDashing = false;
    private float m_DashCooldown = 0f;

    [SerializeField]
    private TrailRenderer m_DashRenderer;

    [Header("SOUNDS")]
    [SerializeField]
    private AudioClip[] m_soundSteps;
    [SerializeField]
    private float m_stepSoundDelay = 0.2f;
    [SerializeField]
    private AudioClip m_BuySound;

    /// <summary>
    /// Floor for restores: SetMoney refuses any value below the amount stored here by SaveMoney.
    /// </summary>
    private int m_MoneySave = 0;
    public void SaveMoney()
    {
        m_MoneySave = m_Money;
    }

    public int Money
    {
        get
        {
            // Example: 300 collected and 150 spent gives 150.
            return m_Money - m_Debt;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Runs the IMovable setup (rigidbody, base speed) before input is enabled.
        base.Start();

        // Both the asset and its Gameplay map are enabled, and callbacks are routed to the On
        // methods of this class.
        m_ControlInput = new PlayerInput();
        m_ControlInput.Gameplay.SetCallbacks(this);
        m_ControlInput.Enable();
        m_ControlInput.Gameplay.Enable();

        m_DashRenderer.enabled = false;

        RecordManager.Instance.RegisterRecordableObject(this);

        // The step loop indexes m_soundSteps, so it only starts when there is at least one clip.
        if (m_soundSteps != null && m_soundSteps.Length > 0)
            StartCoroutine(SoundStepCoroutine());
    }

    // Update is called once per frame
    void Update()
    {
        UpdateInput();

        // The cooldown counts down in unscaled time, so slowed time does not lengthen it.
        if (m_DashCooldown > 0f)
        {
            m_DashCooldown -= Time.unscaledDeltaTime;
        }
    }
    
    private void UpdateInput()
    {
        m_Move = m_ControlInput.Gameplay.Move.ReadValue<Vector2>();

        // Dead zone: axes under 0.3 are dropped before Move, which then snaps each axis to -1, 0
        // or 1, so stick (0.25, 0.8) becomes (0, 1).
        if (Mathf.Abs(m_Move.x) < 0.3f)
            m_Move.x = 0f;

        if (Mathf.Abs(m_Move.y) < 0.3f)
            m_Move.y = 0f;

        // Called every frame, even with zero input, because IMovable zeroes the velocity once Move
        // stops arriving.
        Move(m_Move);
    }

    public void RegisterShop(ShopEvent e)
    {
        m_Shop = e;
    }

    public void UnregisterShop(ShopEvent e)
    {
        // Clears only when the leaving shop is the registered one, so an exit from an older
        // trigger does not drop a newer shop.
        if(m_Shop == e)
        {
            m_Shop = null;
        }
    }

    public void RegisterChest(Chest c)
    {
        m_Chest = c;
    }

    public void UnregisterChest(Chest c)
    {
        if(m_Chest == c)
        {
            m_Chest = null;
        }
    }

    public void OnMove(InputAction.CallbackContext context)
    {
        // Input callbacks are ignored whenever time is slowed or paused.
        if (Time.timeScale < 1f) return;

        if (context.phase == InputActionPhase.Canceled || context.phase == InputActionPhase.Disabled || context.phase == InputActionPhase.Waiting)
        {
            isInputting = false;
        }
        else
        {
            isInputting = true;
        }
    }

    public void OnDebugTime(InputAction.CallbackContext context)
    {
        if (Time.timeScale < 1f) return;

        if (context.phase == InputActionPhase.Performed)
        {
            // Asks RecordManager to go back two seconds.
            RecordManager.Instance.BackInTimeSeconds(2f, false);
        }
    }

    public void OnAttack(InputAction.CallbackContext context)
    {
        if (Time.timeScale < 1f) return;

        if (context.phase == InputActionPhase.Performed)
        {
            GetComponentInChildren<Weapon>().Attack();
        }
    }
    
    /// <summary>
    /// Dash burst: speed starts at 3.5 times base and drops by 0.5 every 0.05 real seconds through
    /// 3, 2.5, 2 and 1.5, five steps, while the trail's start alpha fades from 0.8 by 0.2 per step.
    /// </summary>
    private System.Collections.IEnumerator DashCoroutine()
    {
        m_DashRenderer.enabled = true;
        m_DashRenderer.time = 0.8f;

        m_DashRenderer.startColor = new Color(1, 1, 1, 0.8f);
        m_DashRenderer.endColor = new Color(1, 1, 1, 0);

        float multiplier = 4f;
        float alpha = 0.8f;
        while(multiplier > 1.5f)
        {
            if (m_IsDashing)
            {
                multiplier -= 0.5f;
                ChangeSpeed(m_baseSpeed * multiplier);

                m_DashRenderer.startColor = new Color(1, 1, 1, alpha);
                alpha -= 0.2f;

                yield return new WaitForSecondsRealtime(0.05f);
            }
            else
            {
                // Releasing dash mid-burst ends the loop at once and restores base speed.
                multiplier = 0;
                ResetSpeed();
            }
        }

        // After a full burst, speed stays at 1.5 times base until the dash button is released and
        // OnDash resets it.
        if(m_IsDashing)
            ChangeSpeed(m_baseSpeed * 1.5f);

        // One extra fade step runs if alpha is still positive, then the trail is hidden.
        if (alpha > 0)
        {
            m_DashRenderer.startColor = new Color(1, 1, 1, alpha);
            alpha -= 0.2f;
            yield return new WaitForSecondsRealtime(0.05f);
        }

        m_DashRenderer.enabled = false;
    }

    public void OnDash(InputAction.CallbackContext context)
    {
        if (Time.timeScale < 1f) return;

        if (m_IsDashEnabled)
        {

            // The cooldown starts with the dash, so further presses are ignored for
            // m_DashCooldownBase seconds, 2 by default.
            if (context.phase == InputActionPhase.Performed && m_DashCooldown <= 0)
            {
                CameraController.Instance.CameraShake(0.1f, 0.3f, 1f);
                m_IsDashing = true;
                m_DashCooldown = m_DashCooldownBase;
                StartCoroutine(DashCoroutine());
            }
            else if (context.phase == InputActionPhase.Canceled)
            {
                m_IsDashing = false;
                ResetSpeed();
            }
        }
    }

    public void OnUse(InputAction.CallbackContext context)
    {
        if (Time.timeScale < 1f) return;
        
        if(context.phase == InputActionPhase.Performed)
        {
            // The chest is opened and cleared before the shop check, so one press can both open a
            // chest and buy.
            if(m_Chest != null)
            {
                AddMoney(m_Chest.Open());
                m_Chest = null;
            }

            if(m_Shop != null)
            {
                UseShop();
            }
        }
    }

    private void UseShop()
    {
        // Affordability uses Money, which already subtracts debt.
        if(Money >= m_Shop.GetPrice())
        {
            SoundController.Instance.PlaySound(m_BuySound, gameObject, 0.8f, true, false);
            m_Debt += m_Shop.GetPrice();
            switch (m_Shop.GetItemType())
            {
                case (ItemType.DASH):
                    m_IsDashEnabled = true;
                    Destroy(m_Shop.gameObject);
                    m_Shop = null;
                    break;
                case (ItemType.SPEED):
                    m_AttackSpeedBonus += 0.1f;
                    // The third purchase reaches 0.3; Approximately absorbs the float drift from
                    // adding 0.1, and the shop object is then destroyed.
                    if (Mathf.Approximately(m_AttackSpeedBonus, 0.3f))
                    {
                        Destroy(m_Shop.gameObject);
                    }
                    break;
                case (ItemType.DAMAGE):
                    m_AttackBonus += 1f;
                    // The fifth purchase reaches 5 and removes the shop object.
                    if (Mathf.Approximately(m_AttackBonus, 5f)) 
                    {
                        Destroy(m_Shop.gameObject);
                    }
                    break;
                default:
                    Debug.LogWarning("ACODER");
                    break;
            }
        }
        else
        {
            HudManager.Instance.ShowCantBuy(transform.position);
            // The denied popup hides after one real second.
            StartCoroutine(HidePopupCoroutine());
        }
    }

    private System.Collections.IEnumerator HidePopupCoroutine()
    {
        yield return new WaitForSecondsRealtime(1f);
        HudManager.Instance.HidePopupText();
    }

    #region IRECORDABLE

    public RecordData GetRecordData(int step)
    {
        RecordData data = new RecordData(step);
        data.gameObject = gameObject;
        data.position = transform.position;

        // Only m_Money is recorded, paired with SetMoney so a snapshot can apply it later.
        ParameterSetter<int> p_Money = new ParameterSetter<int>(SetMoney, m_Money);
        data.intSetter.Add(p_Money);

        return data;
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }

    public void SmoothMove(Vector3 position)
    {
        GetComponentInChildren<ParticleSystem>().Stop();
        GetComponentInChildren<ParticleSystem>().Clear();

        // StopCoroutine by name only stops coroutines started by name, so both calls use the
        // string form, and a new restore cancels one still running.
        StopCoroutine("SmoothMoveCoroutine");
        StartCoroutine("SmoothMoveCoroutine", position);
    }
    #endregion

    public void AddMoney(int money)
    {
        m_Money += money;
        // Stores the collected total, not the balance after debt.
        PlayerPrefs.SetInt("money", m_Money);
    }

    private void SetMoney(int money)
    {
        // Applies only while FossBinal is false, and never below m_MoneySave, so money kept with
        // SaveMoney survives restores.
        if (!RecordManager.Instance.FossBinal)
        {
            if (money >= m_MoneySave)
            {
                m_Money = money;
            }
        }
    }

    private System.Collections.IEnumerator SmoothMoveCoroutine(Vector3 position)
    {
        Vector3 currentPos = transform.position;
        // Ten lerp steps at t = 0.1 .. 1; the last step reaches the target.
        for (int i = 0; i < 10; ++i)
        {
            transform.position = Vector3.Lerp(currentPos, position, (i + 1) / 10f);
            // Velocity is cleared at each step so physics does not carry the body past the lerp.
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            yield return new WaitForSecondsRealtime(0.002f);
        }
    }

    private System.Collections.IEnumerator SoundStepCoroutine()
    {
        while (true)
        {
            yield return new WaitForSecondsRealtime(m_stepSoundDelay);
            // Plays a random step clip every m_stepSoundDelay real seconds while input is
            // non-zero; the int overload of Random.Range excludes its upper bound, so the index
            // stays in range.
            if (!Mathf.Approximately(m_Move.magnitude, 0f))
            {
                SoundController.Instance.PlaySound(m_soundSteps[Random.Range(0, m_soundSteps.Length)], gameObject, Random.Range(0.3f, 0.5f), false, false);
            }
        }
    }
}
