// Stand-in for the host: Player, a session that builds the rig and the scenes, runs frames and answers the commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace WackAttackPlayer
{
    public class Player
    {
        // The build order: Application.LoadLevel(int) indexes it.
        public static readonly string[] BuildOrder =
        {
            "Boot", "001", "002", "003", "004", "005", "006", "007", "008", "009", "010",
            "Intro", "Wackattack", "Collector", "AR_Start"
        };

        // The AR helper's hook for `track N` (found = true) and `lose N` (found = false).
        public static Action<int, bool> Tracker;

        public bool Quit { get; private set; }

        static Player()
        {
            foreach (var name in new[] { "WackAttack", "Plugins" })
                try { Assembly.Load(name); } catch (IOException) { }
        }

        // A fresh engine (every object of an earlier session destroyed) with the scene table registered.
        public Player()
        {
            Host.Reset();
            Host.SetScreen(1280, 720);
            Host.FrameStep = 1f / 30f;
            RegisterScenes();
        }

        static void RegisterScenes()
        {
            var builders = new Dictionary<string, Action>();
            foreach (var type in typeof(Player).Assembly.GetTypes())
                foreach (var m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    foreach (SceneAttribute a in m.GetCustomAttributes(typeof(SceneAttribute), false))
                        builders[a.Name] = (Action)Delegate.CreateDelegate(typeof(Action), m);
            foreach (var name in BuildOrder.Concat(builders.Keys.Except(BuildOrder)))
            {
                Action b;
                builders.TryGetValue(name, out b);
                Host.RegisterScene(name, b);
            }
        }

        // Builds the persistent rig and loads the scene (default: build index 0); returns what was printed.
        public string Start(string scene = null)
        {
            return Capture(() =>
            {
                Host.Build(Rig.Build);
                Host.LoadScene(scene ?? BuildOrder[0]);
            });
        }

        // Runs one command line; returns what was printed meanwhile.
        public string Run(string command) { return Capture(() => Execute(command)); }

        static string Capture(Action action)
        {
            var saved = Console.Out;
            var text = new StringWriter();
            Console.SetOut(text);
            try { action(); }
            finally { Console.SetOut(saved); }
            return text.ToString();
        }

        // Runs one command line, printing to the console as things happen.
        public void Execute(string line)
        {
            string[] w = (line ?? "").Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return;
            string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : "";
            try
            {
                switch (w[0].ToLowerInvariant())
                {
                    case "frames": Host.RunFrames(int.Parse(w[1])); break;
                    case "wait": Host.RunSeconds(F(w[1])); break;
                    case "gui": PrintGui(); break;
                    case "click": Click(rest); break;
                    case "type": Type(int.Parse(w[1]), rest.Substring(w[1].Length).TrimStart()); break;
                    case "tap": Host.Tap(F(w[1]), F(w[2])); Host.RunFrames(2); break;
                    case "down": Host.Down(F(w[1]), F(w[2])); Host.RunFrame(); break;
                    case "move": Host.Move(F(w[1]), F(w[2])); Host.RunFrame(); break;
                    case "up": Host.Up(F(w[1]), F(w[2])); Host.RunFrame(); break;
                    case "hit": Hit(rest); break;
                    case "key": Host.Key(w[1]); Host.RunFrame(); break;
                    case "tilt": Host.SetAcceleration(new Vector3(F(w[1]), w.Length > 2 ? F(w[2]) : 0f, w.Length > 3 ? F(w[3]) : -1f)); Host.RunFrame(); break;
                    case "track": case "lose":
                        if (Tracker == null) Console.WriteLine("no tracker in this scene");
                        else { Tracker(int.Parse(w[1]), w[0] == "track"); Host.RunFrame(); }
                        break;
                    case "find": Find(rest); break;
                    case "field": Field(w[1], w[2], w[3]); break;
                    case "scene": Host.LoadScene(rest); break;
                    case "prefs": Prefs(); break;
                    case "quit":
                        Host.SendToAll("OnApplicationQuit");
                        Quit = true;
                        break;
                    default: Console.WriteLine("unknown command: " + w[0]); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
            }
            if (Host.QuitRequested) Quit = true;
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // ---- gui ----
        // The GUI controls of the last frame, then the GUITexts and active GUITextures, numbered on.
        static List<GUIElement> Elements()
        {
            return UnityEngine.Object.FindObjectsOfType<GUIElement>().Where(e => e.enabled).ToList();
        }

        static void PrintGui()
        {
            int i = 0;
            foreach (var r in GUI.Recorded)
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1} \"{2}\" ({3:0},{4:0},{5:0},{6:0}){7}",
                    i++, r.Kind, r.Text, r.Rect.x, r.Rect.y, r.Rect.width, r.Rect.height, r.Enabled ? "" : " disabled"));
            foreach (var e in Elements())
            {
                Rect s = e.GetScreenRect();
                var text = e is GUIText ? ((GUIText)e).text : ((GUITexture)e).texture != null ? "[" + ((GUITexture)e).texture.name + "]" : "";
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1} {2} \"{3}\" ({4:0},{5:0},{6:0},{7:0})",
                    i++, e.GetType().Name, Path(e.transform), text, s.x, Screen.height - s.y - s.height, s.width, s.height));
            }
        }

        static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

        void Click(string what)
        {
            int n;
            var elements = Elements();
            if (!int.TryParse(what, out n))
            {
                n = GUI.Recorded.FindIndex(r => string.Equals(r.Text, what, StringComparison.OrdinalIgnoreCase));
                if (n < 0) n = GUI.Recorded.FindIndex(r => r.Text.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0);
                if (n < 0)
                {
                    int e = elements.FindIndex(x => x.name == what || (x is GUIText && ((GUIText)x).text == what));
                    if (e >= 0) n = GUI.Recorded.Count + e;
                }
                if (n < 0) { Console.WriteLine("no control: " + what); return; }
                // A text drawn over a button (a label on it) presses the topmost button under the text, as a tap there would.
                if (n < GUI.Recorded.Count && !Pressable(GUI.Recorded[n]))
                {
                    Vector2 c = GUI.Recorded[n].Rect.center;
                    int b = GUI.Recorded.FindLastIndex(r => Pressable(r) && r.Rect.Contains(c));
                    if (b >= 0) n = b;
                }
            }
            if (n < GUI.Recorded.Count)
            {
                GUI.ClickIndex = n;
                GUI.ClickTarget = GUI.Recorded[n];
                Host.RunFrame();
            }
            else if (n - GUI.Recorded.Count < elements.Count)
            {
                Rect r = elements[n - GUI.Recorded.Count].GetScreenRect();
                Host.Tap(r.center.x, r.center.y);
                Host.RunFrames(2);
            }
            else Console.WriteLine("no control: " + what);
        }

        static bool Pressable(GUIRecord r) { return r.Kind == "Button" || r.Kind == "RepeatButton" || r.Kind == "Toggle"; }

        static void Type(int n, string text)
        {
            GUI.Typed[n] = text;
            Host.RunFrame();
        }

        static void Hit(string path)
        {
            var t = Host.FindAny(path);
            var cam = Camera.main;
            if (t == null || !t.gameObject.activeInHierarchy) { Console.WriteLine("no active object: " + path); return; }
            if (cam == null) { Console.WriteLine("no main camera"); return; }
            var col = t.GetComponent<Collider>();
            Vector3 p = cam.WorldToScreenPoint(col != null ? col.bounds.center : t.position);
            if (p.z <= 0) { Console.WriteLine("behind the camera: " + path); return; }
            Host.Tap(p.x, p.y);
            Host.RunFrames(2);
        }

        static void Find(string path)
        {
            var t = Host.FindAny(path);
            if (t == null) { Console.WriteLine("not found: " + path); return; }
            var go = t.gameObject;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0}: active={1} activeSelf={2} tag={3} position=({4:0.##}, {5:0.##}, {6:0.##}) components={7} children={8}",
                Path(t), go.activeInHierarchy, go.activeSelf, go.tag, t.position.x, t.position.y, t.position.z,
                string.Join(",", go.GetComponents<Component>().Select(c => c.GetType().Name + (c is Behaviour && !((Behaviour)c).enabled ? "(disabled)" : ""))),
                string.Join(",", t.Cast<Transform>().Select(c => c.name))));
        }

        static void Field(string path, string component, string member)
        {
            var t = Host.FindAny(path);
            if (t == null) { Console.WriteLine("not found: " + path); return; }
            var c = t.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == component);
            if (c == null) { Console.WriteLine("no component " + component + " on " + path); return; }
            object v;
            try { v = Kit.Get(c, member); }
            catch (MissingMemberException) { Console.WriteLine("no member " + member + " on " + component); return; }
            Console.WriteLine(component + "." + member + " = " + Show(v));
        }

        static string Show(object v)
        {
            if (v == null) return "null";
            if (v is string) return "\"" + v + "\"";
            if (v is UnityEngine.Object) return (UnityEngine.Object)v ? ((UnityEngine.Object)v).name : "null";
            if (v is IEnumerable) return "[" + string.Join(", ", ((IEnumerable)v).Cast<object>().Select(Show)) + "]";
            if (v is IFormattable) return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
            return v.ToString();
        }

        // The prefs files saved under persistentDataPath.
        static void Prefs()
        {
            string dir = Application.persistentDataPath;
            foreach (var file in Directory.GetFiles(dir).Where(f => System.IO.Path.GetFileName(f).IndexOf("pref", StringComparison.OrdinalIgnoreCase) >= 0).OrderBy(f => f))
            {
                Console.WriteLine("== " + System.IO.Path.GetFileName(file));
                Console.WriteLine(File.ReadAllText(file, Encoding.UTF8).TrimEnd());
            }
        }
    }
}
