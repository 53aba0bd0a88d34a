// Stand-in for the Unity packages the game's scripts use (not Unity): the Input System on a keyboard
// that the host presses keys on, scene loading, UI, audio mixer, post-processing volume, TextMeshPro
// and Cinemachine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Actions read keys from Engine.Keys once per frame in UpdateAll and fire their events on
    /// changes; the other classes keep only the fields scripts set.
    /// </summary>
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    /// <summary>Bound to keyboard keys ("&lt;Keyboard&gt;/v"), or to four of them as a 2D vector.</summary>
    public class InputAction
    {
        internal static readonly List<InputAction> s_Enabled = new List<InputAction>();
        private readonly Dictionary<string, string> m_Bindings = new Dictionary<string, string>();
        private Vector2 m_Value;

        public string name { get; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Disabled;
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            if (binding != null) m_Bindings["Button"] = binding;
        }

        /// <summary>
        /// The composite name is ignored; parts are read as Up, Down, Left and Right of a 2D
        /// vector.
        /// </summary>
        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        public void Enable()
        {
            if (phase != InputActionPhase.Disabled) return;
            phase = InputActionPhase.Waiting;
            s_Enabled.Add(this);
        }

        /// <summary>
        /// The value is always a Vector2, so reading a button as float throws InvalidCastException
        /// here, where Unity gives a float.
        /// </summary>
        public TValue ReadValue<TValue>() => (TValue)(object)m_Value;

        private float Key(string part) =>
            m_Bindings.TryGetValue(part, out string path) && Engine.Keys.Contains(path.Substring(path.IndexOf('/') + 1)) ? 1f : 0f;

        // Started and performed on actuation, performed on each change, canceled on release.
        internal static void UpdateAll()
        {
            foreach (InputAction a in s_Enabled.ToList())
            {
                Vector2 value = new Vector2(Math.Max(a.Key("Button"), a.Key("Right")) - a.Key("Left"), a.Key("Up") - a.Key("Down"));
                if (value == a.m_Value) continue;
                bool wasActive = a.m_Value != Vector2.zero;
                a.m_Value = value;
                if (value == Vector2.zero)
                {
                    a.Fire(InputActionPhase.Canceled, a.canceled);
                    a.phase = InputActionPhase.Waiting;
                    continue;
                }
                if (!wasActive) a.Fire(InputActionPhase.Started, a.started);
                a.Fire(InputActionPhase.Performed, a.performed);
            }
        }

        private void Fire(InputActionPhase p, Action<CallbackContext> callbacks)
        {
            phase = p;
            try { callbacks?.Invoke(new CallbackContext { m_Action = this }); }
            catch (Exception e) { Debug.LogError(e); }
        }

        public struct CallbackContext
        {
            internal InputAction m_Action;
            public InputActionPhase phase => m_Action.phase;
            public TValue ReadValue<TValue>() => m_Action.ReadValue<TValue>();
        }

        public struct CompositeSyntax
        {
            private readonly InputAction m_Action;
            internal CompositeSyntax(InputAction action) { m_Action = action; }
            public CompositeSyntax With(string part, string binding)
            {
                m_Action.m_Bindings[part] = binding;
                return this;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>The scene of that name that the host registered replaces this one at the start of the next frame.</summary>
        public static void LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.RequestScene(sceneName);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot(string name) { this.name = name; }
    }

    /// <summary>Keeps the snapshots and weights of the last transition.</summary>
    public class AudioMixer : Object
    {
        public AudioMixerSnapshot[] snapshots = new AudioMixerSnapshot[0];
        public float[] weights = new float[0];

        /// <summary>
        /// timeToReach is ignored; the change is immediate.
        /// </summary>
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            this.snapshots = snapshots;
            this.weights = weights;
        }
    }
}

namespace UnityEngine.Rendering
{
    public class Volume : Behaviour
    {
        public float weight;
    }
}

namespace UnityEngine.UIElements
{
    /// <summary>Named by a script's using only.</summary>
    public class VisualElement { }
}

namespace UnityEngine.PlayerLoop
{
    /// <summary>Named by a script's using only.</summary>
    public struct Initialization { }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public void SetText(string value) => text = value;
    }
}

namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : Behaviour
    {
        public int Priority = 10;
        public Transform Follow, LookAt;
        public LensSettings m_Lens = new LensSettings { FieldOfView = 35f };
    }

    public class CinemachineBrain : Behaviour
    {
        public enum UpdateMethod { FixedUpdate, LateUpdate, SmartUpdate }
        public UpdateMethod m_UpdateMethod = UpdateMethod.SmartUpdate;

        /// <summary>The enabled virtual camera of highest priority.</summary>
        public CinemachineVirtualCamera ActiveVirtualCamera =>
            Engine.Active.Select(go => go.GetComponent<CinemachineVirtualCamera>())
                .Where(c => c != null && c.enabled).OrderByDescending(c => c.Priority).FirstOrDefault();
    }
}
