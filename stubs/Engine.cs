// Stand-in for Unity's player loop (not Unity): the frame loop, messages by name, coroutines, fixed
// physics steps with triggers, animators, destruction at the end of the frame and scene loading.
// The host (the example) registers scenes, loads one and calls Frame once per 1/60 s frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Frame loads any requested scene, advances time, polls input, starts new behaviours,
    /// runs fixed steps with physics and triggers, then Update, coroutines, animators, LateUpdate
    /// and due destructions.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        private const float FixedStep = 0.02f;

        internal sealed class Coroutine
        {
            public MonoBehaviour Owner;
            public IEnumerator Routine;
            public string Name;
            public int Frame;
            public float Until;
            public bool Realtime;
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
        private static HashSet<(Collider, Collider)> s_Overlaps = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static string s_PendingScene;
        private static float s_FixedTime;

        /// <summary>Keys held down, by their Input System name (w, space, leftShift...).</summary>
        public static readonly HashSet<string> Keys = new HashSet<string>();
        public static IEnumerable<GameObject> All => Objects.Where(go => !go.m_Destroyed);
        internal static IEnumerable<GameObject> Active => Objects.Where(go => go.activeInHierarchy);
        public static string Scene { get; private set; }
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }

        /// <summary>Forgets every scene, object, key, preference and time, and seeds Random again.</summary>
        public static void Reset()
        {
            UnloadAll();
            s_Scenes.Clear();
            Keys.Clear();
            InputSystem.InputAction.s_Enabled.Clear();
            PlayerPrefs.s_Values.Clear();
            Random.s_Random = new System.Random(1);
            Time.timeScale = 1f;
            Time.time = Time.unscaledTime = Time.timeSinceLevelLoad = s_FixedTime = 0f;
            FrameCount = 0;
            QuitRequested = false;
            s_PendingScene = Scene = null;
        }

        public static void AddScene(string name, Action build) => s_Scenes[name] = build;

        public static void LoadScene(string name)
        {
            UnloadAll();
            Scene = name;
            Time.timeSinceLevelLoad = 0f;
            s_Scenes[name]();
        }

        internal static void RequestScene(string name) => s_PendingScene = name;

        private static void UnloadAll()
        {
            foreach (GameObject go in Objects) Kill(go);
            Objects.Clear();
            s_Coroutines.Clear();
            s_Destroys.Clear();
            s_Overlaps.Clear();
        }

        public static void Frame()
        {
            // A scene asked for in the last frame loads first, so the frame that shows it has run its Start.
            if (s_PendingScene != null)
            {
                string next = s_PendingScene;
                s_PendingScene = null;
                LoadScene(next);
            }

            FrameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;

            InputSystem.InputAction.UpdateAll();
            foreach (MonoBehaviour b in Behaviours())
                if (!b.m_Started && b.enabled) { b.m_Started = true; Send(b, "Start"); }

            for (s_FixedTime += Time.deltaTime; s_FixedTime >= FixedStep; s_FixedTime -= FixedStep)
            {
                // Time.deltaTime keeps the frame's value inside FixedUpdate here; Unity gives
                // Time.fixedDeltaTime there.
                Broadcast("FixedUpdate");
                Physics.Simulate(FixedStep);
                UpdateTriggers();
            }

            Broadcast("Update");
            RunCoroutines();
            foreach (GameObject go in Active.ToList())
                go.GetComponent<Animator>()?.Advance();
            Broadcast("LateUpdate");

            foreach (var d in s_Destroys.ToList())
                if (d.time <= Time.time) { s_Destroys.Remove(d); Kill(d.obj); }
            Objects.RemoveAll(go => go.m_Destroyed);
        }

        private static List<MonoBehaviour> Behaviours() =>
            Active.SelectMany(go => go.m_Components.OfType<MonoBehaviour>()).ToList();

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.enabled && b.m_Started && !b.m_Destroyed && b.gameObject.activeInHierarchy) Send(b, message);
        }

        /// <summary>Calls the most derived method of that name, private or not, as Unity's messages do.</summary>
        internal static object Send(object target, string name, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == name && mi.GetParameters().Length == args.Length);
                if (m == null) continue;
                try { return m.Invoke(target, args); }
                catch (TargetInvocationException e) { Debug.LogError(e.InnerException); return null; }
            }
            return null;
        }

        internal static void SendToObject(GameObject go, string name, params object[] args)
        {
            foreach (MonoBehaviour b in go.m_Components.OfType<MonoBehaviour>().ToList())
                if (b.enabled && !b.m_Destroyed && go.activeInHierarchy) Send(b, name, args);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!(obj is null)) s_Destroys.Add((obj, Time.time + t));
        }

        /// <summary>
        /// Sends no OnDisable or OnDestroy, unlike Unity.
        /// </summary>
        private static void Kill(Object obj)
        {
            obj.m_Destroyed = true;
            if (obj is Component c) c.gameObject.m_Components.Remove(c);
            if (obj is GameObject go)
            {
                foreach (Component comp in go.m_Components) comp.m_Destroyed = true;
                foreach (Transform child in go.transform.m_Children.ToList()) Kill(child.gameObject);
                go.transform.parent?.m_Children.Remove(go.transform);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return;
            var c = new Coroutine { Owner = owner, Routine = routine, Name = name };
            s_Coroutines.Add(c);
            Step(c);
        }

        internal static void StopCoroutines(Predicate<Coroutine> match) => s_Coroutines.RemoveAll(match);

        private static void RunCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToList())
            {
                if (!s_Coroutines.Contains(c)) continue;
                if (c.Owner.m_Destroyed || !c.Owner.gameObject.activeInHierarchy) { s_Coroutines.Remove(c); continue; }
                if (c.Frame < FrameCount && (c.Realtime ? Time.unscaledTime : Time.time) >= c.Until) Step(c);
            }
        }

        private static void Step(Coroutine c)
        {
            bool more;
            try { more = c.Routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { s_Coroutines.Remove(c); return; }
            c.Frame = FrameCount;
            c.Realtime = c.Routine.Current is WaitForSecondsRealtime;
            // Any other yielded value resumes on the next frame, so yield instructions such as
            // WaitForFixedUpdate do not wait as they do in Unity.
            c.Until = c.Routine.Current switch
            {
                WaitForSeconds w => Time.time + w.m_Seconds,
                WaitForSecondsRealtime r => Time.unscaledTime + r.m_Seconds,
                _ => 0f,
            };
        }

        private static void UpdateTriggers()
        {
            List<Collider> colliders = Active
                .SelectMany(go => go.m_Components.OfType<Collider>()).Where(c => c.DetectsCollisions).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Unlike Unity, a trigger pair counts even when neither collider has a
                    // Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && (ra is null || ra != rb) && a.Overlaps(b)) now.Add((a, b));
                }
            // Only enter and exit are sent; Unity also sends OnTriggerStay each step.
            foreach (var (a, b) in now)
                if (!s_Overlaps.Contains((a, b)) && !s_Overlaps.Contains((b, a))) Touch(a, b, "OnTriggerEnter");
            foreach (var (a, b) in s_Overlaps)
                if (!now.Contains((a, b)) && !now.Contains((b, a)) && colliders.Contains(a) && colliders.Contains(b)) Touch(a, b, "OnTriggerExit");
            s_Overlaps = now;
        }

        private static void Touch(Collider a, Collider b, string message)
        {
            // Only the collider's own object gets the message; Unity also sends it to the object
            // of its attached Rigidbody.
            SendToObject(a.gameObject, message, b);
            SendToObject(b.gameObject, message, a);
        }
    }
}
