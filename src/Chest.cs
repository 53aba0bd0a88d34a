/*
 * A loot chest that pays its money once, and that shows an open prompt and registers with the
 * player's CharController while the player is inside its trigger. It takes part in recording:
 * snapshots store the open state, recording stops shortly after opening, and restoring a closed
 * state closes the chest and registers it again.
 */
using UnityEngine;

public class Chest : MonoBehaviour, IRecordableObject
{
    [SerializeField]
    private int m_MoneyLoot = 100;
    private bool m_IsOpened = false;

    // Start is called before the first frame update
    void Start()
    {
        RecordManager.Instance.RegisterRecordableObject(this);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ParticlePlay()
    {
        // Emits half the loot as particles, for example 50 for the default 100.
        GetComponentInChildren<ParticleSystem>().Emit(m_MoneyLoot/2);
    }
    
    public int Open()
    {
        // Returns the loot once; later calls return 0.
        if (!m_IsOpened)
        {
            HudManager.Instance.HidePopupText();
            GetComponentInChildren<SpriteAnimationController>().TriggerAnimation("chestOpen");
            // The coin burst comes a quarter second after the open animation starts.
            Invoke("ParticlePlay", 0.25f);
            SoundController.Instance.PlaySoundCoin(m_MoneyLoot/10f, 1f, gameObject);
            m_IsOpened = true;
            return m_MoneyLoot;
        }
        else return 0;
    }

    private void OnTriggerEnter(Collider other)
    {
        // An opened chest shows no prompt and no longer registers with the player.
        if (m_IsOpened) return;
        if (other.tag == "Player")
        {
            HudManager.Instance.ShowPopupText("Press V to open", transform.position);
            other.GetComponent<CharController>().RegisterChest(this);
        }
    }

    private void UnregisterToRecord()
    {
        RecordManager.Instance.UnregisterRecordableObject(this);
    }

    private void OnTriggerExit(Collider other)
    {
        if (m_IsOpened) return;
        if (other.tag == "Player")
        {
            other.GetComponent<CharController>().UnregisterChest(this);
            HudManager.Instance.HidePopupText();
        }
    }

    #region IRECORDABLE

    public RecordData GetRecordData(int currentStep)
    {
        RecordData data = new RecordData(currentStep);
        data.gameObject = gameObject;
        data.position = transform.position;

        ParameterSetter<int> p = new ParameterSetter<int>(SetIsOpen, m_IsOpened ? 1 : 0);
        data.intSetter.Add(p);

        // Once the open state has been captured, the chest unregisters from recording 0.1 seconds
        // later.
        if(m_IsOpened)
            Invoke("UnregisterToRecord", 0.1f);
        return data;
    }

    private void SetIsOpen(int isOpen)
    {
        // Only a closed value acts; a value of 1 never reopens the chest.
        if(isOpen != 1)
            if (m_IsOpened)
            {
                RecordManager.Instance.RegisterRecordableObject(this);
                m_IsOpened = false;
                GetComponentInChildren<SpriteAnimationController>().TriggerAnimation("chestClose");
            }
    }

    /// <summary>
    /// Only stops and clears particles; the chest is not moved.
    /// </summary>
    public void SmoothMove(Vector3 position)
    {
        GetComponentInChildren<ParticleSystem>().Stop();
        GetComponentInChildren<ParticleSystem>().Clear();
    }

    public GameObject GetGameObject()
    {
        return this.gameObject;
    }
    #endregion
}
