/*
 * Switches the music to a calm and fight pair when the player enters, and optionally shows the
 * boss HUD on entry and hides it on exit.
 */
using UnityEngine;

public class MusicEventTrigger : EventTrigger
{
    [SerializeField]
    private MusicType m_CalmType;
    [SerializeField]
    private MusicType m_FightType;

    [SerializeField]
    private bool m_HacktivateTheBossUI;

    // Start is called before the first frame update
    void Start()
    {

    }

    protected override void OnEventTriggerEnter()
    {
        // The music is not changed back on exit.
        MusicManager.Instance.ChangeMusic(m_CalmType, m_FightType);
        if (m_HacktivateTheBossUI)
            HudManager.Instance.BossMode(true);
    }

    protected override void OnEventTriggerExit()
    {
        if (m_HacktivateTheBossUI)
            HudManager.Instance.BossMode(false);
    }

}
