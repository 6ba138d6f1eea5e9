// Stand-in for the Unity engine: Host, the hook the Player drives (scene table, scene loading, frames, input, screen).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> SceneNames = new List<string>();
        internal static string PendingLevel;
        static readonly Queue<KeyValuePair<Input.PointerEvent, Vector2>> pointer = new Queue<KeyValuePair<Input.PointerEvent, Vector2>>();
        static readonly List<string> keys = new List<string>();

        // Every exception a script threw inside a message or coroutine (Unity logs them and goes on).
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        // Real seconds a frame waits for a request (WWW) that a coroutine yielded, before going on without it.
        public static float NetworkWait = 10f;
        // Called after each scene has been built and awoken (name).
        public static event Action<string> SceneLoaded;

        public static void Print(string line) { Console.WriteLine(line); }

        // ---- scene table ----
        // Adds a scene at the end of the build order (or replaces the builder of a listed one).
        public static void RegisterScene(string name, Action builder)
        {
            if (!SceneNames.Contains(name)) SceneNames.Add(name);
            builders[name] = builder;
        }
        public static string SceneName(int index) { return index >= 0 && index < SceneNames.Count ? SceneNames[index] : null; }

        internal static void RequestLevel(string name)
        {
            if (name == null || !SceneNames.Contains(name))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            PendingLevel = name;
        }

        // Unloads the scene's objects (not the DontDestroyOnLoad ones), builds the named scene and wakes it.
        public static void LoadScene(string name)
        {
            PendingLevel = null;
            foreach (var go in GameObject.All.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.dontDestroyOnLoad) Lifecycle.DestroyNow(go);
            Print("scene: " + name);
            Application.loadedLevelName = name;
            Application.loadedLevel = SceneNames.IndexOf(name);
            Build(() =>
            {
                Action builder;
                if (builders.TryGetValue(name, out builder) && builder != null) builder();
                else EmptyScene();
            });
            Time.LevelLoaded();
            foreach (var c in Lifecycle.Live.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && mb.IsActiveAndEnabled) Lifecycle.CallMessage(mb, "OnLevelWasLoaded", Application.loadedLevel, true);
            }
            if (SceneLoaded != null) SceneLoaded(name);
        }

        // Runs a builder as Unity loads a scene: objects and fields first, then Awake/OnEnable for all.
        public static void Build(Action builder)
        {
            Lifecycle.Suspend();
            try { builder(); }
            finally { Lifecycle.Resume(); }
        }

        // A scene with nothing but its Main Camera.
        public static void EmptyScene()
        {
            var cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 1, -10);
        }

        // A new object outside the scene (the root of a prefab): its components never wake; Instantiate copies it.
        public static GameObject NewPrefab(string name)
        {
            var go = new GameObject(name, false);
            go.isAsset = true;
            return go;
        }

        // Takes a built object out of the scene: it becomes an asset that Instantiate copies (a prefab).
        public static GameObject MakePrefab(GameObject go)
        {
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                GameObject.All.Remove(t.gameObject);
                t.gameObject.isAsset = true;
                foreach (var c in t.gameObject.ComponentList) Lifecycle.Live.Remove(c);
            }
            return go;
        }

        // An object by name or "a/b" path, active or not (rootOnly: only among the root objects).
        public static Transform FindAny(string path, bool rootOnly = false)
        {
            string[] parts = path.Trim('/').Split('/');
            foreach (var go in GameObject.All)
            {
                if (go.destroyed || go.name != parts[0] || (rootOnly && go.transform.parent != null)) continue;
                Transform t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null) return t;
            }
            return null;
        }

        // A component class by name, from any loaded assembly (null when there is none yet).
        public static Type FindType(string className) { return GameObject.FindType(className); }

        public static void SetLayerName(string name, int layer) { LayerMask.Names[name] = layer; }

        // ---- frames ----
        public static float FrameStep { get { return Time.FrameStep; } set { Time.FrameStep = value; } }

        public static void RunFrame()
        {
            var ev = pointer.Count > 0 ? pointer.Dequeue() : new KeyValuePair<Input.PointerEvent, Vector2>(Input.PointerEvent.None, Input.mousePosition);
            Input.BeginFrame(ev.Key, ev.Value, keys.ToArray());
            keys.Clear();
            Lifecycle.RunFrame();
            if (PendingLevel != null) LoadScene(PendingLevel);
        }
        public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) RunFrame(); }
        public static void RunSeconds(float seconds) { RunFrames(Mathf.CeilToInt(seconds / FrameStep)); }

        // Sends a message to every active script (OnApplicationPause, OnApplicationQuit...).
        public static void SendToAll(string message, object arg = null)
        {
            foreach (var c in Lifecycle.Live.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && mb.gameObject.activeInHierarchy) Lifecycle.CallMessage(mb, message, arg, arg != null);
            }
        }

        // ---- input: each queued pointer event is one frame (touch 0 and mouse button 0 together) ----
        public static void Down(float x, float y) { pointer.Enqueue(new KeyValuePair<Input.PointerEvent, Vector2>(Input.PointerEvent.Down, new Vector2(x, y))); }
        public static void Move(float x, float y) { pointer.Enqueue(new KeyValuePair<Input.PointerEvent, Vector2>(Input.PointerEvent.Move, new Vector2(x, y))); }
        public static void Up(float x, float y) { pointer.Enqueue(new KeyValuePair<Input.PointerEvent, Vector2>(Input.PointerEvent.Up, new Vector2(x, y))); }
        public static void Tap(float x, float y) { Down(x, y); Up(x, y); }
        // Holds a key (KeyCode name, e.g. "Escape") down for the next frame.
        public static void Key(string keyCodeName) { keys.Add(keyCodeName); }
        public static void SetAxis(string axis, float value) { Input.Axes[axis] = value; }
        public static void SetAcceleration(Vector3 value) { Input.acceleration = value; }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.orientation = width >= height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
        }
        public static string DataPath { get { return Application.persistentDataPath; } set { Application.persistentDataPath = value; } }

        // Destroys every object (the persistent ones too) and forgets pending work: a fresh start for the next run.
        public static void Reset()
        {
            foreach (var go in GameObject.All.ToArray())
                if (!go.destroyed && go.transform.parent == null) Lifecycle.DestroyNow(go);
            GameObject.All.Clear();
            Lifecycle.Live.Clear();
            Lifecycle.Reset();
            Coroutine.Clear();
            Physics.Reset();
            Time.Reset();
            pointer.Clear();
            keys.Clear();
            Input.Reset();
            PendingLevel = null;
            QuitRequested = false;
            Errors.Clear();
        }
    }
}
