// Stand-in of the Unity engine: the player loop (scenes, frames, messages, destroys) the host drives.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal const float FixedStep = 0.02f;
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> held = new List<MonoBehaviour>();
        internal static List<Object> pending = new List<Object>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string firstScene;
        static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static string pendingScene;
        internal static int hold, prefab, frame;

        public static string SceneName { get; private set; }

        public static void RegisterScene(string name, Action build) { firstScene ??= name; scenes[name] = build; }

        public static void AddResource(string path, Object asset) { Resources.assets.Add(new KeyValuePair<string, Object>(path, asset)); }

        public static void DefineLayer(int index, string name) { LayerMask.layers[name] = index; }

        public static GameObject Prefab(Func<GameObject> build)
        {
            prefab++;
            try { return build(); } finally { prefab--; }
        }

        public static void Start() { Load(firstScene); }

        public static void Step(float dt)
        {
            frame++;
            Time.dt = dt;
            Time.real += dt;
            Time.time += dt * Time.scale;
            Input.BeginFrame();
            StartPending();
            // The loop catches up with as many fixed steps as the frame needs, while Unity caps a
            // frame's catch-up at Time.maximumDeltaTime.
            while (Time.fixedTime + FixedStep <= Time.time + 1e-6)
            {
                Time.fixedTime += FixedStep;
                Time.inFixed = true;
                Send("FixedUpdate");
                Time.inFixed = false;
                Physics.Simulate(FixedStep);
            }
            StartPending();
            Send("Update");
            RunRoutines(false);
            Send("LateUpdate");
            RunRoutines(true);
            DestroyPending();
            string s = pendingScene;
            pendingScene = null;
            if (s != null) Load(s);
        }

        public static void Reset()
        {
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            all.Clear(); scripts.Clear(); held.Clear(); pending.Clear(); routines.Clear();
            scenes.Clear(); firstScene = null;
            Resources.assets.Clear(); LayerMask.layers.Clear();
            pendingScene = null; SceneName = null;
            hold = prefab = frame = 0;
            Time.dt = 0f; Time.scale = 1f; Time.time = Time.fixedTime = Time.real = 0; Time.inFixed = false;
            Random.Reseed();
            PlayerPrefs.prefs = null;
            AudioListener.volume = 1f;
            RenderTexture.active = null;
            Physics.Reset();
            Input.Reset();
        }

        public static List<GameObject> Objects()
        {
            var l = new List<GameObject>();
            foreach (GameObject g in all) if (!g.asset && g.activeInHierarchy) l.Add(g);
            return l;
        }

        internal static List<T> Live<T>() where T : Component
        {
            var l = new List<T>();
            foreach (GameObject g in Objects())
                foreach (Component c in g.comps)
                    if (c is T t && !(c is Behaviour b && !b.enabled)) l.Add(t);
            return l;
        }

        static void Load(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in all.ToArray())
                if (!g.destroyed && !g.asset && !g.ddol && g.transform.p is null) Kill(g);
            DestroyPending();
            SceneName = name;
            hold++;
            try { scenes[name](); } finally { hold--; }
            Flush();
        }

        // Awake and OnEnable held back while a scene or a clone was built.
        internal static void Flush()
        {
            while (held.Count > 0)
            {
                List<MonoBehaviour> l = held;
                held = new List<MonoBehaviour>();
                foreach (MonoBehaviour b in l) if (b.go.activeInHierarchy) Wake(b);
            }
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            if (b.enabled && !b.live && b.go.activeInHierarchy) { b.live = true; Call(b, "OnEnable"); }
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.asset || go.destroyed || was == go.activeInHierarchy) return;
            if (!was) { if (hold == 0) Activate(go); }
            else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
                if (c is MonoBehaviour b && go.activeInHierarchy) Wake(b);
            foreach (Transform t in go.transform.children.ToArray())
                if (t.go.self && go.activeInHierarchy) Activate(t.go);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.comps.ToArray())
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                    if (b.live) { b.live = false; Call(b, "OnDisable"); }
                }
            foreach (Transform t in go.transform.children.ToArray())
                if (t.go.self) Deactivate(t.go);
        }

        static void StartPending()
        {
            for (int i = 0; i < scripts.Count; i++)
            {
                MonoBehaviour b = scripts[i];
                if (!b.started && b.live) { b.started = true; Call(b, "Start"); }
            }
        }

        static void Send(string message)
        {
            int n = scripts.Count;
            for (int i = 0; i < n && i < scripts.Count; i++)
            {
                MonoBehaviour b = scripts[i];
                if (b.started && b.live) Call(b, message);
            }
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && c.eof == endOfFrame && (endOfFrame || (c.frame < frame && Time.time >= c.until))) c.Resume();
        }

        static void DestroyPending()
        {
            while (pending.Count > 0)
            {
                Object o = pending[0];
                pending.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject g) Kill(g);
                else if (o is Component c) KillComponent(c);
                else o.destroyed = true;
            }
        }

        static void Kill(GameObject go)
        {
            var list = new List<GameObject>();
            Collect(go, list);
            foreach (GameObject g in list)
                foreach (Component c in g.comps.ToArray())
                    if (c is MonoBehaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
            foreach (GameObject g in list)
                foreach (Component c in g.comps.ToArray())
                    if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
            Transform t = go.transform;
            if (t.p is not null) { t.p.children.Remove(t); t.p = null; }
            foreach (GameObject g in list)
            {
                g.destroyed = true;
                all.Remove(g);
                foreach (Component c in g.comps) Gone(c);
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform t in go.transform.children) Collect(t.go, list);
        }

        static void KillComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.live) { b.live = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.go.comps.Remove(c);
            Gone(c);
        }

        static void Gone(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b) { b.StopAllCoroutines(); scripts.Remove(b); }
        }

        // Calls a message (private or public, with arg's parameter when given) by name; exceptions are logged as in Unity.
        internal static void Call(MonoBehaviour b, string name, object arg = null)
        {
            Type type = b.GetType();
            int argc = arg == null ? 0 : 1;
            if (!methods.TryGetValue((type, name, argc), out MethodInfo m))
            {
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (mi.Name == name && mi.GetParameters().Length == argc) { m = mi; break; }
                methods[(type, name, argc)] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, argc == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }
}
