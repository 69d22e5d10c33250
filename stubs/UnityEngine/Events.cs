// Stand-in of the Unity engine: UnityEvent and UnityAction (UnityEngine.Events), runtime listeners only.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        [System.NonSerialized] List<UnityAction> calls;

        public void AddListener(UnityAction call) { (calls ??= new List<UnityAction>()).Add(call); }

        /// <summary>
        /// Invoke is internal here, unlike Unity's public Invoke, and listeners can't be removed.
        /// </summary>
        internal void Invoke()
        {
            if (calls == null) return;
            foreach (var c in calls.ToArray()) c();
        }
    }

    public abstract class UnityEvent<T0>
    {
        [System.NonSerialized] List<UnityAction<T0>> calls;

        public void AddListener(UnityAction<T0> call) { (calls ??= new List<UnityAction<T0>>()).Add(call); }

        internal void Invoke(T0 arg0)
        {
            if (calls == null) return;
            foreach (var c in calls.ToArray()) c(arg0);
        }
    }
}
