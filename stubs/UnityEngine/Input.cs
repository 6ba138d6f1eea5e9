// Stand-in for the Unity engine: Input (mouse, touches, keys, axes, acceleration), all set by the host each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal enum PointerEvent { None, Down, Move, Up }

        static Touch[] current = new Touch[0];
        static bool held, pressed, released;
        static readonly HashSet<string> keysHeld = new HashSet<string>(), keysDown = new HashSet<string>(), keysUp = new HashSet<string>();
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; internal set; } = new Vector3(0, 0, -1);
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static bool anyKey { get { return held || keysHeld.Count > 0; } }
        public static bool anyKeyDown { get { return pressed || keysDown.Count > 0; } }

        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key.ToString()); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key.ToString()); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key.ToString()); }
        public static bool GetKey(string name) { return keysHeld.Contains(KeyName(name)); }
        public static bool GetKeyDown(string name) { return keysDown.Contains(KeyName(name)); }
        public static bool GetKeyUp(string name) { return keysUp.Contains(KeyName(name)); }
        public static bool GetButton(string name) { return GetAxisRaw(name) != 0; }

        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName)
        {
            float v;
            return Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        // Maps a string key name ("escape", "a", "space") to the KeyCode name the host records.
        internal static string KeyName(string name)
        {
            if (name.Length == 1 && char.IsLetter(name[0])) return name.ToUpperInvariant();
            if (name.Length == 1 && char.IsDigit(name[0])) return "Alpha" + name;
            return name.Length == 0 ? name : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }

        internal static void Reset()
        {
            current = new Touch[0];
            held = pressed = released = false;
            keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
            Axes.Clear();
            mousePosition = Vector3.zero;
        }

        // One frame of input: the pointer event (if any) and the keys pressed for this frame.
        internal static void BeginFrame(PointerEvent ev, Vector2 point, IEnumerable<string> keys)
        {
            bool wasHeld = held;
            Vector2 last = mousePosition;
            pressed = released = false;
            keysUp.Clear();
            foreach (var k in keysDown) keysUp.Add(k);
            keysDown.Clear();
            keysHeld.Clear();
            foreach (var k in keys) { keysDown.Add(k); keysHeld.Add(k); }

            if (ev == PointerEvent.None && !wasHeld) { current = new Touch[0]; return; }
            var t = new Touch { fingerId = 0, tapCount = 1, deltaTime = Time.FrameStep };
            switch (ev)
            {
                case PointerEvent.Down:
                    held = pressed = true;
                    t.phase = TouchPhase.Began;
                    mousePosition = point;
                    break;
                case PointerEvent.Move:
                    held = true;
                    pressed = !wasHeld;
                    t.phase = wasHeld ? TouchPhase.Moved : TouchPhase.Began;
                    mousePosition = point;
                    t.deltaPosition = wasHeld ? point - last : Vector2.zero;
                    break;
                case PointerEvent.Up:
                    held = false;
                    released = true;
                    t.phase = TouchPhase.Ended;
                    mousePosition = point;
                    t.deltaPosition = point - last;
                    break;
                default:
                    t.phase = TouchPhase.Stationary;
                    break;
            }
            t.position = t.rawPosition = mousePosition;
            current = new[] { t };
        }
    }
}
