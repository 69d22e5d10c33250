// Stand-in of the Unity engine: GameObject (components, activation, tags, layers).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal bool self = true, asset, ddol;
        Transform tr;

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
                if (t != typeof(RectTransform)) Add(t);
        }

        internal GameObject(string name, bool rect)
        {
            _name = name;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            comps.Add(tr);
            asset = Engine.prefab > 0;
            Engine.all.Add(this);
        }

        public Transform transform => tr;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => self;

        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t is not null; t = t.p) if (!t.go.self) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component { return (T)Add(typeof(T)); }

        internal Component Add(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (Find(r.type) is null) Add(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour b && !asset)
            {
                Engine.scripts.Add(b);
                if (Engine.hold > 0) Engine.held.Add(b);
                else if (activeInHierarchy) Engine.Wake(b);
            }
            return c;
        }

        Component Find(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T t) return t;
            return default;
        }

        internal T[] Components<T>()
        {
            var l = new List<T>();
            foreach (Component c in comps) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        /// <summary>
        /// Inactive objects are not skipped here, unlike Unity's default, which only returns a
        /// component found on an active GameObject.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t is not null; t = t.p)
            {
                T c = t.go.GetComponent<T>();
                if (c is not null) return c;
            }
            return default;
        }

        // Unity's default: inactive objects (and their children) are skipped.
        internal void InChildren<T>(List<T> list, bool first)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in comps)
                if (c is T t) { list.Add(t); if (first) return; }
            foreach (Transform ch in tr.children)
            {
                ch.go.InChildren(list, first);
                if (first && list.Count > 0) return;
            }
        }

        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in Engine.Objects()) if (g.tag == tag) return g;
            return null;
        }

        internal void SendMessageInternal(string method, object arg)
        {
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour b && b.enabled) Engine.Call(b, method, arg);
        }
    }
}
