// Stand-in of the Unity engine: Input and Touch, fed by the host's queued taps, clicks and drags (Engine).
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended = 3, Canceled }

    public struct Touch
    {
        internal Touch(TouchPhase phase, Vector2 position) { this.phase = phase; this.position = position; }
        public TouchPhase phase { get; }
        public int fingerId { get; }
        public Vector2 position { get; }
    }

    public static class Input
    {
        class Frame { internal TouchPhase phase; internal Vector2 pos; internal GameObject target; }

        static Queue<Frame> queue = new Queue<Frame>();
        static Touch[] current = new Touch[0];
        static bool mouseDown;
        static Vector3 mouse;
        static GameObject pressed;

        /// <summary>
        /// This hands out the same array until the next frame replaces it, while Unity's
        /// Input.touches builds a new array on every call.
        /// </summary>
        public static Touch[] touches { get { return current; } }
        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// The button argument is ignored, so every button reports the same state; Unity tracks
        /// each mouse button separately.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return mouseDown; }

        internal static bool Pending { get { return queue.Count > 0; } }

        internal static void Push(TouchPhase phase, Vector2 pos, GameObject target)
        {
            queue.Enqueue(new Frame { phase = phase, pos = pos, target = target });
        }

        internal static bool Pressed() { return Live(pressed); }

        internal static Vector2 Centre(float dx = 0f) { return new Vector2(Screen.width / 2f + dx, Screen.height / 2f); }

        static bool Live(GameObject go) { return go != null && go.activeInHierarchy; }

        internal static void BeginFrame()
        {
            pressed = null;
            mouseDown = false;
            if (queue.Count == 0) { current = new Touch[0]; return; }
            Frame f = queue.Dequeue();
            current = new[] { new Touch(f.phase, f.pos) };
            mouseDown = f.phase == TouchPhase.Began;
            mouse = f.pos;
            if (!Live(f.target)) return;
            pressed = f.target;
            var data = new PointerEventData(EventSystem.current);
            if (f.phase == TouchPhase.Began)
            {
                Send(f.target, EventTriggerType.PointerEnter, data);
                Send(f.target, EventTriggerType.PointerDown, data);
                return;
            }
            Send(f.target, EventTriggerType.PointerUp, data);
            Button b = f.target.GetComponent<Button>();
            if (b.enabled && Live(f.target)) Safe(b.onClick.Invoke);
            Send(f.target, EventTriggerType.PointerExit, data);
        }

        static void Send(GameObject go, EventTriggerType id, BaseEventData data)
        {
            if (!Live(go)) return;
            foreach (var t in go.transform.GetComponents<EventTrigger>())
                if (t.enabled) Safe(() => t.Run(id, data));
        }

        static void Safe(System.Action a)
        {
            try { a(); }
            catch (System.Exception e) { Debug.LogError(e); }
        }

        internal static void Reset()
        {
            queue.Clear();
            current = new Touch[0];
            mouseDown = false;
            mouse = Vector3.zero;
            pressed = null;
            EventSystem.current = null;
        }
    }

    public static partial class Engine
    {
        public static bool InputPending { get { return Input.Pending; } }

        public static void Tap()
        {
            Input.Push(TouchPhase.Began, Input.Centre(), null);
            Input.Push(TouchPhase.Ended, Input.Centre(), null);
        }

        public static bool Click(string name)
        {
            foreach (GameObject go in Objects())
            {
                if (go.name != name || go.GetComponent<Button>() == null) continue;
                Input.Push(TouchPhase.Began, Input.Centre(), go);
                Input.Push(TouchPhase.Ended, Input.Centre(), go);
                return true;
            }
            return false;
        }

        public static void Drag(float dx)
        {
            Input.Push(TouchPhase.Began, Input.Centre(), null);
            for (int i = 1; i <= 6; i++) Input.Push(TouchPhase.Moved, Input.Centre(dx * i / 6f), null);
            Input.Push(TouchPhase.Ended, Input.Centre(dx), null);
        }
    }
}
