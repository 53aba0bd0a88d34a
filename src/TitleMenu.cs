/*
 * Title screen buttons. NewGame plays a select sound and, on the first press only, fades m_image's
 * alpha up in realtime steps before loading the game scene. Quit exits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleMenu : MonoBehaviour
{
    [SerializeField]
    private string m_gameSceneName = "Haru"; //default

    [SerializeField]
    private AudioClip m_soundSelec;

    [SerializeField]
    private Image m_image;

    private bool m_onLoading;

    public void NewGame()
    {
        if(m_soundSelec != null)
        {
            SoundController.Instance.PlaySound2D(m_soundSelec, gameObject);
        }

        // The flag stops repeated presses from starting more fades and loads, though the sound
        // still plays on each press.
        if (!m_onLoading)
        {
            StartCoroutine(NewGameCoroutine());
            m_onLoading = true;
        }
    }

    public void Quit()
    {
        Application.Quit(); // Pour quitter l'application
    }

    private IEnumerator NewGameCoroutine()
    {
        Debug.Log("START GAME");

        // On rend le jeu tranquillement
        Color c = m_image.color;
        // Alpha rises by 0.1 every 0.1 s of realtime, so the fade runs even when timeScale is 0.
        for(float a = 0.0f; a<1.0f; a+=0.1f)
        {
            c.a = a;
            m_image.color = c;
            yield return new WaitForSecondsRealtime(0.1f);
        }

        // Forces full opacity whatever value the last step reached.
        c.a = 1.0f;
        m_image.color = c;

        Debug.Log("START GAME");
        yield return new WaitForSecondsRealtime(0.1f);
        SceneManager.LoadSceneAsync(m_gameSceneName, LoadSceneMode.Single);
    }
}
