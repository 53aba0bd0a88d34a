using System.Collections;
using UnityEngine;

/// <summary>
/// Sound singleton: plays clips through AudioSources added to the source object, removed once played.
/// </summary>
public class SoundController : MonoBehaviour
{
    // Singleton
    private static SoundController _instance;
    public static SoundController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundController>();
                if (_instance == null)
                {
                    _instance = new GameObject("YOU FORGET TO ADD A SOUND CONTROLLER").AddComponent<SoundController>();
                }
            }

            return _instance;
        }
    }

    [SerializeField]
    private AudioClip m_CoinSound;

    /// <summary>
    /// A 2D sound is heard the same wherever the listener stands; a 3D one fades with distance.
    /// </summary>
    public void PlaySound(AudioClip clip, GameObject source, float volume = 1f, bool is2D = false, bool loop = false)
    {
        AudioSource audio = source.AddComponent<AudioSource>();
        audio.clip = clip;
        audio.volume = volume;
        audio.spatialBlend = is2D ? 0f : 1f;
        audio.loop = loop;
        audio.Play();

        if (!loop)
            Destroy(audio, clip.length);
    }

    public void PlaySound2D(AudioClip clip, GameObject source)
    {
        PlaySound(clip, source, 1f, true);
    }

    /// <summary>
    /// Plays the coin clip count times, one every 0.05 s of real time.
    /// </summary>
    public void PlaySoundCoin(float count, float volume, GameObject source)
    {
        StartCoroutine(CoinCoroutine(Mathf.RoundToInt(count), volume, source));
    }

    private IEnumerator CoinCoroutine(int count, float volume, GameObject source)
    {
        for (int i = 0; i < count; i++)
        {
            PlaySound(m_CoinSound, source, volume);
            yield return new WaitForSecondsRealtime(0.05f);
        }
    }
}
