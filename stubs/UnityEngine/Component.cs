// Stand-in for UnityEngine.Component, Behaviour and Transform: components sit on a GameObject;
// Behaviour has the enabled flag (OnEnable/OnDisable through the Engine); Transform keeps the hierarchy
// (parent, ordered children, Find by path) and plain position/scale/euler values. World position is
// parent position + parent scale * local position (rotation is not applied: nothing is drawn).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject => m_go;
        public Transform transform => m_go?.m_transform;

        public override string name
        {
            get => m_go != null ? m_go.name : base.name;
            set { if (m_go != null) m_go.name = value; else base.name = value; }
        }

        public string tag { get => m_go.tag; set => m_go.tag = value; }
        public bool CompareTag(string t) => m_go.CompareTag(t);

        public T GetComponent<T>() => m_go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => m_go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;
        internal bool m_awoken, m_onEnabled, m_started, m_startQueued;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.RefreshBehaviour(this);
            }
        }

        /// <summary>True while enabled on an active object (OnEnable has run).</summary>
        public bool isActiveAndEnabled => m_onEnabled;

        // Engine hooks for the built-in behaviours; MonoBehaviour sends the script messages instead.
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition;
        Vector3 m_localScale = Vector3.one;
        Vector3 m_localEuler;

        internal Transform() { }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Vector3 localEulerAngles { get => m_localEuler; set => m_localEuler = value; }
        public Quaternion localRotation { get => Quaternion.Euler(m_localEuler); set => m_localEuler = value.eulerAngles; }

        public Vector3 eulerAngles
        {
            // Parent and local angles are added axis by axis and never wrapped, so 350 under a
            // parent at 20 reads 370, and -90 stays -90. Unity composes the rotations and reports
            // each angle in the range 0 to 360.
            get => m_parent == null ? m_localEuler : m_parent.eulerAngles + m_localEuler;
            set => m_localEuler = m_parent == null ? value : value - m_parent.eulerAngles;
        }

        public Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p) => Divide(p - position, lossyScale, p - position);

        static Vector3 Divide(Vector3 a, Vector3 s, Vector3 keep) =>
            new Vector3(s.x != 0 ? a.x / s.x : keep.x, s.y != 0 ? a.y / s.y : keep.y, s.z != 0 ? a.z / s.z : keep.z);

        public Transform parent { get => m_parent; set => SetParent(value, true); }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null) t = t.m_parent;
                return t;
            }
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == m_parent) return;
            for (Transform t = p; t != null; t = t.m_parent)
                if (t == this)
                {
                    Debug.LogError("Cannot make a GameObject a child of itself");
                    return;
                }
            Vector3 worldPos = position, worldScale = lossyScale, worldEuler = eulerAngles;
            Engine.Reparent(this, p);
            if (worldPositionStays)
            {
                position = worldPos;
                m_localScale = p == null ? worldScale : Divide(worldScale, p.lossyScale, m_localScale);
                eulerAngles = worldEuler;
            }
            Engine.Refresh(m_go);
        }

        public int childCount => m_children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count) throw new UnityException("Transform child out of bounds");
            return m_children[index];
        }

        /// <summary>A child by name or path "a/b", inactive ones included.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                if (part == "..") next = t.m_parent;
                else
                    foreach (Transform c in t.m_children)
                        if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex() => m_parent != null ? m_parent.m_children.IndexOf(this) : Engine.RootIndex(m_go);

        /// <summary>Walks the live child list by index, as Unity does.</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_children.Count; i++) yield return m_children[i];
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
