// Stand-in for the Unity engine: Input (mouse, touches, keys, axes, acceleration), all set by the host each frame.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Mouse state and one simulated touch are rebuilt each frame by BeginFrame from the host's
    /// pointer event and key names. Last frame's pressed keys become this frame's released keys.
    /// </summary>
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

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

        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }

        /// <summary>
        /// Only button 0 is ever reported here, while Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && released; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key.ToString()); }

        /// <summary>
        /// This gives the raw host value without Unity's smoothing, and an unknown axis gives 0
        /// here where Unity throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }
        public static float GetAxisRaw(string axisName)
        {
            float v;
            return Axes.TryGetValue(axisName, out v) ? v : 0f;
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
