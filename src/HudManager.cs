/*
 * Runs the HUD: each frame it shows the player's Money and the final boss health bar, it places
 * and hides the world popup used by chests and shops, and it fades the screen in at level start.
 * When the boss health first reaches zero, it fades to black, stores the kill count and level time
 * in PlayerPrefs and loads the Victory scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class HudManager : MonoBehaviour
{
    // Singleton
    private static HudManager _instance;
    public static HudManager Instance
    {
        get
        {
            // Lazily finds the scene's HudManager, or creates an empty one if none exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<HudManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("YOU FORGET TO ADD A HUD MANAGER").AddComponent<HudManager>();
                }
            }

            return _instance;
        }
    }

    private CharController m_Controller;

    [SerializeField] private TextMeshProUGUI m_CoinText;
    [SerializeField] private GameObject m_PopupText;

    [SerializeField]
    private GameObject m_FinaBossHUD;

    [SerializeField] private MonsterIA m_BossFinal;
    [SerializeField] private Image m_LifeImage;
    private bool m_bossDestroyed = false;

    public int MonsterKill = 0;

    [SerializeField]
    private Image m_fadeInImage;

    [SerializeField]
    private Texture2D m_PopupChest;

    [SerializeField]
    private Texture2D m_PopupBuyDenied;

    // Start is called before the first frame update
    void Start()
    {
        m_Controller = GameObject.FindGameObjectWithTag("Player").GetComponent<CharController>();
        m_PopupText.SetActive(false);
        StartCoroutine(FadeInCoroutine());
    }

    // Update is called once per frame
    void Update()
    {
        // Relies on the Player-tagged CharController found in Start.
        m_CoinText.SetText(m_Controller.Money + "");
        m_LifeImage.fillAmount = m_BossFinal.HealthRatio;
        // m_bossDestroyed keeps the victory sequence from starting twice.
        if(!m_bossDestroyed && m_BossFinal.HealthRatio <= 0f)
        {
            m_bossDestroyed = true;
            StartCoroutine(VictoryCoroutine());
        }
    }

    public void BossMode(bool ok)
    {
        m_FinaBossHUD.SetActive(ok);
    }

    public void ShowCantBuy(Vector3 pos)
    {
        m_PopupText.SetActive(true);
        m_PopupText.GetComponent<Renderer>().material.SetTexture("_BaseMap", m_PopupBuyDenied);
        // The popup sits one unit above the given position.
        m_PopupText.transform.position = pos + Vector3.up;
    }

    public void ShowPopupText(string content, Vector3 pos)
    {
        m_PopupText.SetActive(true);
        // Chest prompt texture; ShowCantBuy swaps in the denied texture on the same material.
        m_PopupText.GetComponent<Renderer>().material.SetTexture("_BaseMap", m_PopupChest);
        m_PopupText.transform.position = pos + Vector3.up;
    }

    public void HidePopupText()
    {
        m_PopupText.SetActive(false);
    }

    private System.Collections.IEnumerator FadeInCoroutine()
    {
        Color c = m_fadeInImage.color;
        // Alpha steps from 1 down by 0.05 every 0.051 real seconds, about one second in all, and
        // is then set to 0 in case the float steps stop just short.
        for(float f = 1f; f >= 0f; f-= .05f)
        {
            c.a = f;
            m_fadeInImage.color = c;
            yield return new WaitForSecondsRealtime(0.051f);
        }
        c.a = 0f;
        m_fadeInImage.color = c;
    }
    private System.Collections.IEnumerator VictoryCoroutine()
    {
        Color c = m_fadeInImage.color;
        for (float f = 0f; f <= 1f; f += .05f)
        {
            c.a = f;
            m_fadeInImage.color = c;
            yield return new WaitForSecondsRealtime(0.051f);
        }
        c.a = 1f;
        m_fadeInImage.color = c;
        // Score data for the Victory scene: kills and seconds since the level loaded.
        PlayerPrefs.SetInt("monster", MonsterKill);
        PlayerPrefs.SetFloat("time", Time.timeSinceLevelLoad);
        SceneManager.LoadSceneAsync("Victory");
    }
}
