// Stand-in for Unity's built-in components and services (not Unity): time, simple physics with
// triggers, renderers and materials, particles, sprite animation, camera, audio, preferences, logs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime, unscaledDeltaTime, time, unscaledTime, timeSinceLevelLoad;
        public static int frameCount => Engine.FrameCount;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    /// <summary>Lives for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => s_Values[key] = value;
        public static void SetFloat(string key, float value) => s_Values[key] = value;
        public static int GetInt(string key) => s_Values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => s_Values.TryGetValue(key, out object v) && v is float f ? f : 0f;
    }

    public enum ForceMode { Force, Impulse }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // Bodies move by their velocity; there is no collision response.
        internal static void Simulate(float step)
        {
            foreach (GameObject go in Engine.Active.ToList())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb is null || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * step;
                go.transform.position += rb.velocity * step;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public bool detectCollisions = true;
        public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.Impulse ? force : force * 0.02f;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal bool DetectsCollisions => attachedRigidbody is null || attachedRigidbody.detectCollisions;
        internal Vector3 Size => new Vector3(Math.Abs(transform.localScale.x), Math.Abs(transform.localScale.y), Math.Abs(transform.localScale.z));

        // The point of this collider nearest to p.
        internal abstract Vector3 Closest(Vector3 p);

        internal bool Overlaps(Collider other)
        {
            if (other is SphereCollider s) return s.Touches(this);
            if (this is SphereCollider t) return t.Touches(other);
            Vector3 d = transform.position - other.transform.position, h = ((BoxCollider)this).Half + ((BoxCollider)other).Half;
            return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y && Math.Abs(d.z) < h.z;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        private float WorldRadius => radius * Math.Max(Size.x, Math.Max(Size.y, Size.z));

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - transform.position;
            return d.magnitude <= WorldRadius ? p : transform.position + d.normalized * WorldRadius;
        }

        internal bool Touches(Collider other) =>
            Vector3.Distance(other.Closest(transform.position), transform.position) < WorldRadius;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal Vector3 Half => new Vector3(size.x * Size.x, size.y * Size.y, size.z * Size.z) / 2f;

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 c = transform.position, h = Half;
            return new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(string name) { this.name = name; }
    }

    /// <summary>Keeps what is set on it.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public void SetFloat(string property, float value) => m_Values[property] = value;
        public void SetColor(string property, Color value) => m_Values[property] = value;
        public void SetTexture(string property, Texture2D value) => m_Values[property] = value;
        public float GetFloat(string property) => m_Values.TryGetValue(property, out object v) ? (float)v : 0f;
        public Texture2D GetTexture(string property) => m_Values.TryGetValue(property, out object v) ? (Texture2D)v : null;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material m_Material;
        /// <summary>The renderer's own material.</summary>
        public Material material { get => m_Material ??= new Material(); set => m_Material = value; }
    }

    public class TrailRenderer : Renderer
    {
        public float time;
        public Color startColor, endColor;
    }

    /// <summary>Counts its particles.</summary>
    public class ParticleSystem : Component
    {
        public int particleCount { get; private set; }
        public bool isPlaying { get; private set; }
        public void Emit(int count) => particleCount += count;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() => particleCount = 0;
    }

    /// <summary>Scene data: the texture frames a state shows, at a rate.</summary>
    public class AnimationClip : Object
    {
        public int[] frames;
        public float frameRate = 8f;
        public bool loop = true;
    }

    /// <summary>Plays a state's clip and, as Unity's animation events do, calls ChangeSprite(frame)
    /// on the object's scripts as the clip advances. Enabling it again restarts the clip.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        public float speed = 1f;
        public string state { get; private set; }
        private float m_Time;
        private int m_Frame = -1;

        public override bool enabled { get => base.enabled; set { base.enabled = value; m_Time = 0f; } }

        public void Play(string stateName)
        {
            if (stateName == state) return;
            state = stateName;
            m_Time = 0f;
            m_Frame = -1;
        }

        internal void Advance()
        {
            if (!enabled || state == null || !clips.TryGetValue(state, out AnimationClip clip)) return;
            m_Time += Time.deltaTime * speed;
            int i = (int)(m_Time * clip.frameRate);
            int frame = clip.frames[clip.loop ? i % clip.frames.Length : Math.Min(i, clip.frames.Length - 1)];
            if (frame == m_Frame) return;
            m_Frame = frame;
            Engine.SendToObject(gameObject, "ChangeSprite", frame);
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public static class AudioSettings
    {
        public static double dspTime => Time.unscaledTime;
    }

    public class AudioSource : Behaviour
    {
        private float m_Volume = 1f;
        private float m_StartTime;
        private bool m_Playing;
        public AudioClip clip;
        public bool loop;
        public float spatialBlend;
        public float volume { get => m_Volume; set => m_Volume = Math.Clamp(value, 0f, 1f); }
        public bool isPlaying => m_Playing && clip != null && (loop || Time.unscaledTime - m_StartTime < clip.length);
        public void Play() { m_Playing = true; m_StartTime = Time.unscaledTime; }
        public void PlayScheduled(double time) => Play();
        public void Stop() => m_Playing = false;
    }
}
