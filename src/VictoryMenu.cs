/*
 * Victory screen that fills placeholders in its TextMeshPro text once at Start from values saved
 * in PlayerPrefs; Quit exits the application.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VictoryMenu : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI m_tmp;

    private void Start()
    {
        UpdateStatistics();
    }

    public void Quit()
    {
        Application.Quit(); // Pour quitter l'application
    }

    private void UpdateStatistics()
    {
        // Keys that were never saved read as 0.
        TimeSpan interval = TimeSpan.FromSeconds(PlayerPrefs.GetFloat("time"));
        int money = PlayerPrefs.GetInt("money");
        int rewind = PlayerPrefs.GetInt("rewind");
        int monster = PlayerPrefs.GetInt("monster");

        if (m_tmp != null)
        {
            string txt = m_tmp.text;
            // Total minutes keep any hours, so 3725 s shows 62:05.
            txt = txt.Replace("[time]", String.Format("{0:00}:{1:00}", (int)interval.TotalMinutes, interval.Seconds));
            txt = txt.Replace("[golds]", money + "");
            txt = txt.Replace("[rewind]", rewind + "");
            txt = txt.Replace("[kills]", monster + "");
            m_tmp.text = txt;
        }
    }
}
