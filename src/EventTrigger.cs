/*
 * Base for zone triggers: it turns the collider into a trigger and converts Player enter and exit
 * contacts into OnEventTriggerEnter and OnEventTriggerExit calls, which subclasses override.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public abstract class EventTrigger : MonoBehaviour
{
    private Collider m_Collider;
    [SerializeField]
    protected bool m_triggerOnlyOnce = false;

    protected bool m_trigger = false;
    protected bool m_triggerExit = false;
    /// <summary>
    /// m_enter blocks a second enter call until the player exits.
    /// </summary>
    protected bool m_enter = false;

    // Start is called before the first frame update
    void Start()
    {
        m_Collider = GetComponent<Collider>();
        m_Collider.isTrigger = true;
    }

    protected virtual void OnEventTriggerEnter()
    {

    }

    protected virtual void OnEventTriggerExit()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        // With m_triggerOnlyOnce set, enter fires only the first time, and exit likewise only the
        // first time.
        if (!m_triggerOnlyOnce || !m_trigger)
        {
            if (other.tag == "Player" && !m_enter)
            {
                m_trigger = true;
                m_enter = true;
                OnEventTriggerEnter();
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (!m_triggerOnlyOnce || !m_triggerExit)
        {
            if (other.tag == "Player")
            {
                m_triggerExit = true;
                m_enter = false;
                OnEventTriggerExit();
            }
        }
    }
}
