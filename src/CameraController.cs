using System.Collections;
using UnityEngine;

/// <summary>
/// Main camera singleton: shakes the camera in real time, so a hit-stop does not stretch it, then puts
/// it back where it was.
/// </summary>
public class CameraController : MonoBehaviour
{
    // Singleton
    private static CameraController _instance;
    public static CameraController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CameraController>();
                if (_instance == null)
                {
                    _instance = new GameObject("YOU FORGET TO ADD A CAMERA CONTROLLER").AddComponent<CameraController>();
                }
            }

            return _instance;
        }
    }

    private Vector3 m_ShakeOffset = Vector3.zero;
    private IEnumerator m_Shake;

    /// <summary>
    /// Moves the camera up to amplitude / 10 around its place, frequency times 10 per second, for
    /// duration seconds. A new shake replaces the running one.
    /// </summary>
    public void CameraShake(float duration, float amplitude, float frequency)
    {
        if (m_Shake != null)
            StopCoroutine(m_Shake);
        transform.localPosition -= m_ShakeOffset;
        m_ShakeOffset = Vector3.zero;
        m_Shake = ShakeCoroutine(duration, amplitude, frequency);
        StartCoroutine(m_Shake);
    }

    private IEnumerator ShakeCoroutine(float duration, float amplitude, float frequency)
    {
        for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
        {
            float phase = t * frequency * 10f * 2f * Mathf.PI;
            Vector3 offset = new Vector3(Mathf.Sin(phase), Mathf.Cos(phase * 1.3f), 0f) * amplitude * 0.1f;
            transform.localPosition += offset - m_ShakeOffset;
            m_ShakeOffset = offset;
            yield return null;
        }

        transform.localPosition -= m_ShakeOffset;
        m_ShakeOffset = Vector3.zero;
    }
}
