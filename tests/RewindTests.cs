/*
 * Checks the rewind in Haru through three frame-by-frame readings: the camera's field of view, the
 * weight of the effect volume and the weight of the Lowpass snapshot. A monster's hit slows time,
 * drives these effects and then plays back the recorded stack. T rewinds on demand, a ball in
 * flight keeps its velocity, and a Foss hit keeps the coins.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering;
using Xunit;

public class RewindTests
{
    private static float Fov => Camera.main.GetComponent<CinemachineBrain>().ActiveVirtualCamera.m_Lens.FieldOfView;
    private static float Effect => Play.Named("RecordManager").GetComponent<Volume>().weight;
    /// <summary>
    /// Sums the mixer weights whose snapshot at the same index is named Lowpass, so the result is
    /// zero once that snapshot carries no weight.
    /// </summary>
    private static float Lowpass
    {
        get
        {
            AudioMixer mixer = Play.Field<AudioMixer>(MusicManager.Instance, "m_AudioMixer");
            return mixer.weights.Where((w, i) => mixer.snapshots[i].name == "Lowpass").Sum();
        }
    }

    [Fact]
    public void AMonstersHitSlowsTimeAndReplaysItsDamageInSecondsBackward()
    {
        Play play = Play.Haru().Do("hold w 200");
        var slime = new List<Vector3>();
        // Until runs this once per frame, so slime holds one position per frame up to the moment
        // time slows.
        play.Until(() =>
        {
            slime.Add(Play.Position("Slime"));
            return Time.timeScale < 1f;
        });
        Vector3 hitAt = Play.Position("Slime");
        Assert.Equal(MonsterState.ATTACK, Play.State("Slime"));
        play.Do("wait 10");
        Assert.True(Fov < 35f && Effect > 0f && Lowpass > 0f);

        // Space, T and V are pressed while time is frozen; the sword must stay Idle, and T adds no
        // second rewind to the count of one.
        play.Until(() => Time.timeScale == 0f);
        play.Do("press space", "press t", "press v");
        Assert.Equal(WeaponState.Idle, Play.Named("Sword").GetComponent<Sword>().State);
        Assert.Equal(1, PlayerPrefs.GetInt("rewind"));

        play.Until(() => Time.timeScale == 1f);
        // The sample 180 back from the last one is from 180 frames before time slowed; the Slime
        // must end within 0.5 of that spot and well away from where it hit.
        Vector3 threeSecondsBefore = slime[slime.Count - 180];
        Assert.True(Vector3.Distance(Play.Position("Slime"), threeSecondsBefore) < 0.5f);
        Assert.True(Vector3.Distance(Play.Position("Slime"), hitAt) > 1.5f);
        Assert.Equal(MonsterState.CHASING, Play.State("Slime"));
        Assert.Equal(0f, Effect);
        Assert.Equal(35f, Fov);
        // Recording resumes after the rewind: 30 later the stack holds more entries than it did
        // right after it, and the lowpass has faded to zero.
        int recorded = Play.Field<Stack<RecordData>>(RecordManager.Instance, "m_TimeStack").Count;
        play.Do("wait 30");
        Assert.Equal(0f, Lowpass);
        Assert.True(Play.Field<Stack<RecordData>>(RecordManager.Instance, "m_TimeStack").Count > recorded);
    }

    [Fact]
    public void TRewindsTwoSecondsClosingTheChestAndTakingItsCoinsBack()
    {
        Play play = Play.Haru().Do("hold w 50", "press v", "wait 30");
        // These are the player positions recorded before T, and the rewind must land the player
        // within 0.001 of one of them.
        List<Vector3> recorded = Play.Field<Stack<RecordData>>(RecordManager.Instance, "m_TimeStack")
            .Where(r => r.gameObject == Play.Named("Player")).Select(r => r.position).ToList();
        play.Do("press t").Until(() => Time.timeScale == 1f);
        Assert.Contains(recorded, p => Vector3.Distance(p, Play.Position("Player")) < 0.001f);
        Assert.Contains("coins=0 ", play.Do("wait 1").Screen);
        Assert.Contains("chest Chest closed", play.Screen);
        Assert.Equal("chestClose", Play.Named("ChestSprite").GetComponent<Animator>().state);
        Assert.Equal(1, PlayerPrefs.GetInt("rewind"));
        Assert.Contains("coins=100 ", play.Do("hold w 50", "press v").Screen);
    }

    [Fact]
    public void ABallInFlightFliesOnAfterTheRewindItsHitCauses()
    {
        Play play = Play.Haru().Do("hold d 40", "hold w 180");
        Projectile ball = Play.Named("SpitterWeapon").GetComponent<Projectile>();
        play.Until(() => ball.State == WeaponState.Attack);
        // The x and z velocity after the rewind must match the throw to three places, so the ball
        // in flight keeps its thrown velocity.
        Vector3 thrown = ball.GetComponent<Rigidbody>().velocity;
        play.Until(() => Time.timeScale < 1f).Until(() => Time.timeScale == 1f);
        Assert.Equal(WeaponState.Attack, ball.State);
        Vector3 velocity = ball.GetComponent<Rigidbody>().velocity;
        Assert.Equal(thrown.x, velocity.x, 3);
        Assert.Equal(thrown.z, velocity.z, 3);
    }

    [Fact]
    public void AFossBinalHitKeepsTheCoinsAndAHitFossReappearsAwayFromThePlayer()
    {
        Play play = Play.Haru().Do("hold w 50", "press v").Approach("Foss", 3f);
        play.Until(() => Play.State("Foss") == MonsterState.ATTACK);
        // Coins added during the Foss's attack survive the rewind it causes: 100 from the chest
        // plus 50 gives 150.
        Play.Player.AddMoney(50);
        play.Until(() => Time.timeScale < 1f).Until(() => Time.timeScale == 1f);
        Assert.True(RecordManager.Instance.FossBinal);
        Assert.Contains("coins=150 ", play.Do("wait 1").Screen);

        play.Approach("Foss", 1.2f).Do("press space")
            .Until(() => Play.Health("Foss") == 1, 30);
        float jump = 0f;
        Vector3 last = Play.Position("Foss");
        play.Until(() =>
        {
            // last is read before it is reassigned, so each check measures one frame's move, and
            // jump keeps the largest of these moves.
            jump = System.Math.Max(jump, Vector3.Distance(last, last = Play.Position("Foss")));
            return Play.State("Foss") == MonsterState.IDLE;
        });
        Assert.True(jump > 0.5f);
        // The hit Foss must reappear within 6 units of this point and at least 2.5 from the
        // player.
        Assert.True(Vector3.Distance(Play.Position("Foss"), new Vector3(12f, 0f, 16f)) <= 6f);
        Assert.True(Play.Distance("Player", "Foss") >= 2.5f);
    }
}
