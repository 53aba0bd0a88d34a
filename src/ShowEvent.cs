/*
 * Shows an object while the player is inside the zone, optionally only once the player can dash.
 */
using UnityEngine;

public class ShowEvent : EventTrigger
{
    [SerializeField]
    private GameObject m_ObjectToShow;
    [SerializeField]
    private bool m_EnabledByDefault;

    [SerializeField]
    private bool m_RequiresDash = false;

    // Start is called before the first frame update
    void Start()
    {
        m_ObjectToShow.SetActive(m_EnabledByDefault);
    }

    protected override void OnEventTriggerEnter()
    {
        // CanDash is checked only on entry, so buying the dash while inside shows nothing until
        // the player enters again.
        if(!m_RequiresDash || GameObject.FindGameObjectWithTag("Player").GetComponent<CharController>().CanDash)
            m_ObjectToShow.SetActive(true);
    }

    protected override void OnEventTriggerExit()
    {
        m_ObjectToShow.SetActive(false);
    }
}
