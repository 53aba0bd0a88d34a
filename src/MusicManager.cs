/*
 * Crossfades between a calm and a fight music track based on how many monsters are nearby, and on
 * request swaps track pairs or blends a lowpass mixer snapshot. Monsters raise and lower
 * NumberOfMonsters, Update turns that count into a fight flag, and MonsterCoroutine moves both
 * volumes 0.1 toward the flagged track every 0.1 s. ChangeMusic hands control to FadeCoroutine,
 * which silences and stops both tracks, schedules the new pair and restarts MonsterCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class MusicManager : MonoBehaviour
{
    // SINGLETON
    private static MusicManager _instance;

    // INSTANCE ACCESS
    public static MusicManager Instance
    {
        get
        {
            // Finds the scene instance on first access, or creates a new GameObject holding one if
            // none exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<MusicManager>();
                if (_instance == null)
                {
                    // If no instance found, create a new GameObject with MusicManager component
                    _instance = new GameObject("YOU FORGET TO ADD A HUD MANAGER").AddComponent<MusicManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Indexed by (int)MusicType, so the array order must match the enum values.
    /// </summary>
    [SerializeField]
    private AudioSource[] m_AudioSources = null;

    [SerializeField]
    private MusicType m_CurrentFightType = MusicType.FOREST_FIGHT;


    [SerializeField]
    private AudioMixerSnapshot m_BaseSnaphot = null;

    [SerializeField]
    private AudioMixerSnapshot m_LowpassSnaphot = null;

    [SerializeField]
    private AudioMixer m_AudioMixer = null;

    /// <summary>
    /// Never assigned before Start, so it holds the enum's default value at first.
    /// </summary>
    private MusicType m_CurrentCalmType;

    private bool m_IsMonsterFighting = false;

    /// <summary>
    /// True while a track change is fading. It ends the MonsterCoroutine loop and makes ChangeMusic
    /// ignore new requests.
    /// </summary>
    private bool switchMusic = false;

    private int m_NumberOfMonsters = 0;
    public int NumberOfMonsters 
    {
        get { return m_NumberOfMonsters; }
        set { m_NumberOfMonsters = value; }
    }

    private void Start()
    {
        foreach(AudioSource source in m_AudioSources)
        {
            source.volume = 0;
        }
        // The calm track starts audible and the fight track silent. Both are scheduled one second
        // ahead on the DSP clock so they start in sync.
        m_AudioSources[(int)m_CurrentCalmType].volume = 1;

        m_AudioSources[(int)m_CurrentCalmType].PlayScheduled(AudioSettings.dspTime + 1);
        m_AudioSources[(int)m_CurrentFightType].PlayScheduled(AudioSettings.dspTime + 1);
        StartCoroutine(MonsterCoroutine());
    }

    private void Update()
    {
        // Fight mode begins at 2 counted monsters and ends only at 0, so a single monster keeps
        // whichever mode is current.
        if (!m_IsMonsterFighting && NumberOfMonsters >= 2)
            m_IsMonsterFighting = true;
        else if (m_IsMonsterFighting && NumberOfMonsters <= 0)
            m_IsMonsterFighting = false;
    }


    // very slowly increase / decrease volume according to distance to monster
    private IEnumerator MonsterCoroutine()
    {
        while (!switchMusic)
        {
            if (m_IsMonsterFighting)
            {
                // AudioSource.volume stays within 0 to 1, so steps beyond the limit saturate. A
                // full crossfade takes about 10 steps, or 1 s.
                m_AudioSources[(int)m_CurrentCalmType].volume -= 0.1f;
                m_AudioSources[(int)m_CurrentFightType].volume += 0.1f;
            }
            else
            {
                m_AudioSources[(int)m_CurrentFightType].volume -= 0.1f;
                m_AudioSources[(int)m_CurrentCalmType].volume += 0.1f;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    private IEnumerator FadeCoroutine(MusicType calmType, MusicType fightType)
    {
        // Both tracks lose 0.1 every 0.1 s until both reach 0, then stop before the new pair is
        // scheduled.
        while (m_AudioSources[(int)m_CurrentCalmType].volume > 0f ||
            m_AudioSources[(int)m_CurrentFightType].volume > 0f)
        {
            m_AudioSources[(int)m_CurrentCalmType].volume -= 0.1f;
            m_AudioSources[(int)m_CurrentFightType].volume -= 0.1f;
            yield return new WaitForSeconds(0.1f);
        }

        m_AudioSources[(int)m_CurrentCalmType].Stop();
        m_AudioSources[(int)m_CurrentFightType].Stop();

        m_CurrentCalmType = calmType;
        m_CurrentFightType = fightType;

        m_AudioSources[(int)m_CurrentCalmType].PlayScheduled(AudioSettings.dspTime + 1);
        m_AudioSources[(int)m_CurrentFightType].PlayScheduled(AudioSettings.dspTime + 1);

        switchMusic = false;
        StartCoroutine(MonsterCoroutine());
    }

    public void ChangeMusic(MusicType calmType, MusicType fightType)
    {
        // A request is ignored when the calm type is unchanged or a fade is already running, so
        // changing only the fight type does nothing.
        if(calmType != m_CurrentCalmType && !switchMusic)
        {
            switchMusic = true;
            StopCoroutine(nameof(MonsterCoroutine));
            StartCoroutine(FadeCoroutine(calmType, fightType));
        }
        
    }

    private IEnumerator LowpassCoroutine(bool lowpass, float time)
    {
        float timeStep = 0f;
        // Eleven blends run from weights (1, 0) to (0, 1). Each waits time / 10 of real time, 0.03
        // s for a time of 0.3, so the blend also runs while timeScale is 0.
        while(timeStep < 11)
        {
            if (lowpass)
            {
                m_AudioMixer.TransitionToSnapshots(new AudioMixerSnapshot[] { 
                    m_BaseSnaphot, 
                    m_LowpassSnaphot 
                }, 
                    new float[] { 1-timeStep/10, 
                        timeStep/10 }, 0f);
            }
            else
            {
                m_AudioMixer.TransitionToSnapshots(new AudioMixerSnapshot[] {
                    m_LowpassSnaphot,
                    m_BaseSnaphot
                },
                    new float[] { 1-timeStep/10,
                        timeStep/10 }, 0f);
            }

            timeStep++;
            yield return new WaitForSecondsRealtime(time / 10f);
        }

    }

    public void SetLowpass(bool lowpass, float time)
    {
        StartCoroutine(LowpassCoroutine(lowpass, time));
    }
}
