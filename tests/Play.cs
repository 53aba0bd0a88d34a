using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes through its commands, as a player would, and looks at them.</summary>
public class Play
{
    public readonly Host Host = new Host();
    public string Screen;

    public Play Do(params string[] commands)
    {
        foreach (string command in commands) Screen = Host.Run(command);
        return this;
    }

    /// <summary>Title, then Haru once its fade-in is over.</summary>
    public static Play Haru() => new Play().Do("click NewGame", "wait 100");

    /// <summary>Waits a frame at a time, as a player watching the screen, until it holds.</summary>
    public Play Until(Func<bool> condition, int frames = 900)
    {
        for (int i = 0; i < frames; i++, Host.Frames(1))
            if (condition()) return this;
        throw new TimeoutException("never happened");
    }

    public static GameObject Named(string name) => Engine.All.First(go => go.name == name);
    public static T Field<T>(object target, string name) => Scenes.Get<T>(target, name);
    public static Vector3 Position(string name) => Named(name).transform.position;
    public static CharController Player => GameObject.FindGameObjectWithTag("Player").GetComponent<CharController>();
    public static MonsterIA Monster(string name) => Named(name).GetComponent<MonsterIA>();
    public static MonsterState State(string monster) => Field<MonsterState>(Monster(monster), "m_State");
    public static int Health(string monster) => Field<int>(Monster(monster), "m_CurrentHealth");
    public static float Distance(string a, string b) => Vector3.Distance(Position(a), Position(b));
    public static bool Sounding(string clip) => Engine.All.SelectMany(go => go.GetComponents<AudioSource>()).Any(a => a.isPlaying && a.clip.name == clip);

    /// <summary>Walks toward a monster, a few frames at a time, until it is that near.</summary>
    public Play Approach(string target, float within)
    {
        for (int i = 0; i < 300 && Distance("Player", target) > within; i++)
        {
            Vector3 d = Position(target) - Position("Player");
            Do(Math.Abs(d.x) > Math.Abs(d.z) ? (d.x > 0 ? "hold d 4" : "hold a 4") : (d.z > 0 ? "hold w 4" : "hold s 4"));
        }
        return this;
    }

    /// <summary>Walks to the chest, opens it, and walks into the DAMAGE shop (-6, -4).</summary>
    public Play RichAtDamageShop() => Do("hold w 50", "press v", "hold s 110", "hold a 90");
}
