// Stand-in of the Unity engine: UnityEngine.Object (null-after-destroy, Destroy, DontDestroyOnLoad, Instantiate).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable 660, 661
    public class Object
    {
        [NonSerialized] internal string _name = "";
        [NonSerialized] internal bool destroyed;

        public string name => this is Component c ? c.gameObject._name : _name;

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            if (obj != null && !Engine.pending.Contains(obj)) Engine.pending.Add(obj);
        }

        /// <summary>
        /// It casts to GameObject, so passing a component throws InvalidCastException; Unity
        /// accepts a component and keeps its whole game object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { ((GameObject)target).ddol = true; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, default, default); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);

        static Object Clone(Object original, bool pose, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be cloned here, and a component throws InvalidCastException;
            // Unity clones the component's game object and returns the matching component.
            var src = (GameObject)original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            Engine.hold++;
            try
            {
                copy = CloneTree(src, null, map);
                copy._name = src._name + "(Clone)";
                if (pose) { copy.transform.lp = position; copy.transform.lr = rotation; }
                foreach (var kv in new List<KeyValuePair<object, object>>(map))
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
            }
            finally { Engine.hold--; }
            Engine.Flush();
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src._name, src.transform is RectTransform);
            go.self = src.self; go.layer = src.layer; go.tag = src.tag;
            Transform s = src.transform, t = go.transform;
            t.lp = s.lp; t.lr = s.lr; t.ls = s.ls;
            if (parent is not null) { t.p = parent; parent.children.Add(t); }
            map[src] = go; map[s] = t;
            foreach (Component c in src.comps)
                if (!(c is Transform)) map[c] = go.Add(c.GetType());
            foreach (Transform child in s.children) CloneTree(child.go, t, map);
            return go;
        }

        // Engine types: every field not [NonSerialized]; game types: public ones.
        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = src.GetType(); t != typeof(object) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(all))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (engine || f.IsPublic))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Object) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = r;
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            object n = Activator.CreateInstance(t, true);
            map[v] = n;
            CopyFields(v, n, map);
            return n;
        }
    }
#pragma warning restore 660, 661
}
