// The Unity player's part: loads the scenes, runs the frame loop (1/60 s a frame), turns typed commands
// into key presses and menu clicks, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class Host
{
    public const string Help = "commands: press KEY | hold KEY FRAMES | wait FRAMES | click BUTTON | quit\n"
        + "keys: w a s d v space shift t, or two at once as d+shift; buttons: NewGame Quit";

    private static readonly Dictionary<string, string> s_Keys = new Dictionary<string, string>
    {
        ["w"] = "w", ["a"] = "a", ["s"] = "s", ["d"] = "d", ["v"] = "v", ["space"] = "space", ["shift"] = "leftShift", ["t"] = "t",
    };

    private bool m_Quit;
    public bool Done => m_Quit || Engine.QuitRequested;

    public Host()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene("Title");
    }

    public static void Main()
    {
        Host host = new Host();
        Console.WriteLine(host.Screen());
        string line;
        while (!host.Done && (line = Console.ReadLine()) != null)
            Console.WriteLine(host.Run(line));
    }

    /// <summary>Runs one command and answers with the screen, or with the list of commands.</summary>
    public string Run(string command)
    {
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int n = 0;
        string[] keys = w.Length > 1 ? w[1].Split('+').Select(k => s_Keys.GetValueOrDefault(k)).ToArray() : new string[0];
        bool hasKey = keys.Length > 0 && !keys.Contains(null);
        if (w.Length == 2 && w[0] == "press" && hasKey) Hold(keys, 1);
        else if (w.Length == 3 && w[0] == "hold" && hasKey && int.TryParse(w[2], out n) && n > 0) Hold(keys, n);
        else if (w.Length == 2 && w[0] == "wait" && int.TryParse(w[1], out n) && n >= 0) Frames(n);
        else if (w.Length == 2 && w[0] == "click" && (w[1] == "NewGame" || w[1] == "Quit")) return Click(w[1]);
        else if (w.Length == 1 && w[0] == "quit") m_Quit = true;
        else return Help;
        return Screen();
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count && !Done; i++) Engine.Frame();
    }

    // Down for that many frames, then up for one.
    private void Hold(string[] keys, int frames)
    {
        Engine.Keys.UnionWith(keys);
        Frames(frames);
        Engine.Keys.ExceptWith(keys);
        Frames(1);
    }

    // As Unity's buttons would: the menu's public method, then a frame.
    private string Click(string button)
    {
        TitleMenu title = UnityEngine.Object.FindObjectOfType<TitleMenu>();
        VictoryMenu victory = UnityEngine.Object.FindObjectOfType<VictoryMenu>();
        if (button == "NewGame" && title != null) title.NewGame();
        else if (button == "Quit" && title != null) title.Quit();
        else if (button == "Quit" && victory != null) victory.Quit();
        else return "no " + button + " button on this screen";
        Frames(1);
        return Screen();
    }

    public string Screen()
    {
        StringBuilder s = new StringBuilder($"scene={Engine.Scene} frame={Engine.FrameCount} sounds=");
        s.Append(string.Join(",", Engine.All.SelectMany(go => go.GetComponents<AudioSource>())
            .Where(a => a.isPlaying && !a.loop).Select(a => a.clip.name).Distinct()));
        if (Engine.Scene == "Title")
            s.Append($" fade={Scenes.Get<Image>(UnityEngine.Object.FindObjectOfType<TitleMenu>(), "m_image").color.a:0.00}");
        else if (Engine.Scene == "Victory")
            s.Append("\n" + Scenes.Get<TextMeshProUGUI>(UnityEngine.Object.FindObjectOfType<VictoryMenu>(), "m_tmp").text);
        else
            Haru(s);
        return s.ToString();
    }

    private static void Haru(StringBuilder s)
    {
        HudManager hud = HudManager.Instance;
        GameObject popup = Scenes.Get<GameObject>(hud, "m_PopupText");
        GameObject bossHud = Scenes.Get<GameObject>(hud, "m_FinaBossHUD");
        CinemachineVirtualCamera cam = Camera.main.GetComponent<CinemachineBrain>().ActiveVirtualCamera;
        MusicManager music = MusicManager.Instance;
        AudioMixer mixer = Scenes.Get<AudioMixer>(music, "m_AudioMixer");
        float lowpass = mixer.weights.Where((weight, i) => mixer.snapshots[i] == Scenes.Get<AudioMixerSnapshot>(music, "m_LowpassSnaphot")).Sum();
        string tracks = string.Join(",", Scenes.Get<AudioSource[]>(music, "m_AudioSources")
            .Where(a => a.isPlaying && a.volume > 0f).Select(a => $"{a.clip.name}:{a.volume:0.0}"));
        s.Append($" coins={Scenes.Get<TextMeshProUGUI>(hud, "m_CoinText").text}")
            .Append($" popup={(popup.activeSelf ? popup.GetComponent<Renderer>().material.GetTexture("_BaseMap")?.name : "hidden")}")
            .Append($" boss={(bossHud.activeInHierarchy ? Scenes.Get<Image>(hud, "m_LifeImage").fillAmount.ToString("0.00") : "hidden")}")
            .Append($" fade={Scenes.Get<Image>(hud, "m_fadeInImage").color.a:0.00} timescale={Time.timeScale:0.00}")
            .Append($" player={GameObject.FindGameObjectWithTag("Player").transform.position}")
            .Append($" camera={cam.gameObject.name} fov={cam.m_Lens.FieldOfView:0.0} music={tracks} lowpass={lowpass:0.0}");
        foreach (GameObject go in Engine.All.ToList())
        {
            if (go.GetComponent<MonsterIA>() is MonsterIA m)
            {
                Animator sprite = m.GetComponentInChildren<Animator>();
                Weapon weapon = m.GetComponentInChildren<Weapon>() ?? Scenes.Get<Weapon>(m, "m_Weapon");
                s.Append($"\nmonster {go.name} {go.transform.position} {Scenes.Get<MonsterState>(m, "m_State")} health={Scenes.Get<int>(m, "m_CurrentHealth")}")
                    .Append($" sprite={sprite.state}:{sprite.GetComponent<Renderer>().material.GetTexture("_BaseMap")?.name}")
                    .Append($" weapon={weapon.State} {weapon.transform.position} scale={weapon.transform.localScale.x:0.0}");
            }
            if (go.GetComponent<Chest>() is Chest c)
                s.Append($"\nchest {go.name} {(Scenes.Get<bool>(c, "m_IsOpened") ? "open" : "closed")}");
            if (go.GetComponent<ShopEvent>() is ShopEvent shop)
                s.Append($"\nshop {shop.GetItemType()} price={shop.GetPrice()} {(Scenes.Get<GameObject>(shop, "m_ObjectToShow").activeSelf ? "shown" : "hidden")}");
            if (go.GetComponent<ShowEvent>() is ShowEvent show && Scenes.Get<GameObject>(show, "m_ObjectToShow").activeSelf)
                s.Append($"\nshown {Scenes.Get<GameObject>(show, "m_ObjectToShow").name}");
        }
    }
}
