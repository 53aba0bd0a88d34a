// Stand-in for Unity's object model (not Unity): objects, game objects, components, transforms and
// behaviours with their coroutines and invokes. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Destroyed objects compare equal to null; messages, coroutines and destruction are handed to
    /// Engine.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The type is ignored here, so AddComponent does not add the required component as Unity does.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class Object
    {
        public string name;
        internal bool m_Destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        private static bool Alive(Object o) => !(o is null) && !o.m_Destroyed;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.Active)
                if (go.GetComponent<T>() is T found) return found;
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        private bool m_Active = true;
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !m_Destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here; Unity would also send OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value) => m_Active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            m_Components.Add(c);
            // Only Awake is sent here; Unity also sends OnEnable to an enabled behaviour on an
            // active object.
            if (c is MonoBehaviour) Engine.Send(c, "Awake");
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t && !c.m_Destroyed) return t;
            return default;
        }

        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();

        // Depth first, active objects only.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.m_Children)
            {
                found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent is null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }

        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.Active.FirstOrDefault(go => go.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    /// <summary>Position is the parent's plus the local one; rotation and scale are the object's own.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        private Transform m_Parent;
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => m_Parent;
            set
            {
                Vector3 keep = position;
                m_Parent?.m_Children.Remove(this);
                m_Parent = value;
                m_Parent?.m_Children.Add(this);
                position = keep;
            }
        }

        public int childCount => m_Children.Count;

        public Vector3 position
        {
            get => m_Parent is null ? localPosition : m_Parent.position + localPosition;
            set => localPosition = m_Parent is null ? value : value - m_Parent.position;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// The same value as eulerAngles here, whereas Unity measures local angles against the
        /// parent's rotation.
        /// </summary>
        public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Changing it sends no OnEnable or OnDisable here, unlike Unity.
        /// </summary>
        public virtual bool enabled { get; set; } = true;
    }

    public sealed class WaitForSeconds
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float m_Seconds;
        public WaitForSecondsRealtime(float seconds) { m_Seconds = seconds; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public void StartCoroutine(string methodName, object value = null) =>
            Engine.StartCoroutine(this, (IEnumerator)Engine.Send(this, methodName, value == null ? new object[0] : new[] { value }), methodName);

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(r => r.Owner == this && r.Name == methodName);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(r => r.Owner == this && r.Routine == routine);

        public void Invoke(string methodName, float time) => StartCoroutine(InvokeAfter(methodName, time));

        private IEnumerator InvokeAfter(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }
}
