// Stand-in of the Unity engine: Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.Components<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();

        public T GetComponentInChildren<T>()
        {
            var l = new List<T>();
            go.InChildren(l, true);
            return l.Count > 0 ? l[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var l = new List<T>();
            go.InChildren(l, false);
            return l.ToArray();
        }
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get { return on; }
            set { if (on != value) { on = value; EnabledChanged(); } }
        }

        internal virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, live, started;

        internal override void EnabledChanged()
        {
            if (!awoken || destroyed || !go.activeInHierarchy) return;
            if (enabled && !live) { live = true; Engine.Call(this, "OnEnable"); }
            else if (!enabled && live) { live = false; Engine.Call(this, "OnDisable"); }
        }

        /// <summary>
        /// This returns nothing, unlike Unity, whose StartCoroutine returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return;
            }
            var c = new Coroutine { it = routine, owner = this };
            Engine.routines.Add(c);
            c.Resume();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.routines) if (c.owner == this) c.done = true;
            Engine.routines.RemoveAll(c => c.done);
        }
    }

    sealed class Coroutine
    {
        internal IEnumerator it;
        internal MonoBehaviour owner;
        internal double until;
        internal int frame;
        internal bool eof, done;

        internal void Resume()
        {
            bool more = false;
            try { more = it.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); }
            if (!more || done) { done = true; Engine.routines.Remove(this); return; }
            object y = it.Current;
            frame = Engine.frame;
            eof = y is WaitForEndOfFrame;
            // Any other yielded value just waits one frame, even a nested routine, where Unity
            // would wait for the nested routine to finish.
            until = y is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }
}
