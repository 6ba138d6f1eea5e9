// Stand-in for the Unity engine: Animator (parameters and a plain state machine) and legacy Animation (clips playing for their length).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

    public class AnimationClip : Object
    {
        /// <summary>
        /// Settable here and one second unless set; Unity's AnimationClip.length is read-only and
        /// comes from the clip's curves.
        /// </summary>
        public float length { get; set; } = 1f;
        public WrapMode wrapMode { get; set; }
    }

    // ---------------- Animator ----------------

    // The states and transitions an Animator runs; the scene builder describes them (the real ones are assets).
    public class RuntimeAnimatorController : Object
    {
        internal class State { public string name; public int layer; public float length; public bool loop; }
        internal class Transition
        {
            public string from, to;      // from null: any state
            public string[] conditions;  // "trigger", "bool", "!bool", "f>0.5", "f<0.5", "i==2", "i!=2"
            public float exitTime = -1f; // >= 0: also waits for this normalized time
            public float duration;
        }
        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();

        // Adds a state (the first of each layer is its default state).
        public RuntimeAnimatorController AddState(string name, float length = 1f, bool loop = false, int layer = 0)
        {
            states.Add(new State { name = name, layer = layer, length = length, loop = loop });
            return this;
        }
        // Adds a transition; from "Any" (or null) means from any state. No conditions: it waits for the end of the state.
        public RuntimeAnimatorController AddTransition(string from, string to, params string[] conditions)
        {
            transitions.Add(new Transition { from = from == "Any" ? null : from, to = to, conditions = conditions, exitTime = conditions.Length == 0 ? 1f : -1f, duration = 0.1f });
            return this;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public int fullPathHash { get; internal set; }
        public bool IsName(string n)
        {
            if (name == null) return false;
            // Any name ending in a dot plus the state's name matches, whatever comes before the
            // dot; Unity matches only the state's own name or its full path with its layer's name.
            return n == name || n.EndsWith("." + name);
        }
    }

    public class Animator : Behaviour
    {
        class LayerState
        {
            public RuntimeAnimatorController.State current, next;
            public float time, nextTime, transitionLeft;
        }
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();
        Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        RuntimeAnimatorController controller;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; layers.Clear(); }
        }

        public static int StringToHash(string name) { unchecked { int h = 23; foreach (char c in name) h = h * 31 + c; return h; } }

        internal override void AfterClone(Component source)
        {
            var s = (Animator)source;
            layers = new Dictionary<int, LayerState>();
            foreach (var p in s.parameters) parameters[p.Key] = p.Value;
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        /// <summary>
        /// dampTime and deltaTime are ignored and the value is set at once, while Unity moves the
        /// parameter toward the value over dampTime.
        /// </summary>
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }

        LayerState Layer(int layer)
        {
            LayerState l;
            if (!layers.TryGetValue(layer, out l))
            {
                layers[layer] = l = new LayerState();
                if (controller != null) l.current = controller.states.FirstOrDefault(s => s.layer == layer);
            }
            return l;
        }

        RuntimeAnimatorController.State FindState(string name, int layer)
        {
            string shortName = name.Contains(".") ? name.Substring(name.LastIndexOf('.') + 1) : name;
            var s = controller == null ? null : controller.states.FirstOrDefault(x => x.name == shortName && (layer < 0 || x.layer == layer));
            // A state the controller lacks is made on the spot with a length of 1 and then played;
            // Unity only warns that the state could not be found and stays where it was.
            if (s == null)
            {
                if (controller == null) controller = new RuntimeAnimatorController();
                s = new RuntimeAnimatorController.State { name = shortName, layer = Math.Max(layer, 0), length = 1f };
                controller.states.Add(s);
            }
            return s;
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            var s = FindState(stateName, layer);
            var l = Layer(s.layer);
            l.current = s;
            l.next = null;
            l.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * s.length;
        }
        public void CrossFade(string stateName, float transitionDuration) { CrossFade(stateName, transitionDuration, -1, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer) { CrossFade(stateName, transitionDuration, layer, 0f); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime)
        {
            var s = FindState(stateName, layer);
            var l = Layer(s.layer);
            if (l.current == null) { Play(stateName, layer, normalizedTime); return; }
            l.next = s;
            l.nextTime = normalizedTime * s.length;
            l.transitionLeft = transitionDuration * (l.current.length > 0 ? l.current.length : 1f);
        }

        // Turned on again, an Animator starts over from its default states.
        internal override void EngineEnable() { layers.Clear(); }

        public bool IsInTransition(int layerIndex) { return Layer(layerIndex).next != null; }

        static AnimatorStateInfo Info(RuntimeAnimatorController.State s, float time, float speed)
        {
            if (s == null) return new AnimatorStateInfo();
            // fullPathHash is always built from "Base Layer." and the name, even on other layers,
            // unlike Unity, which uses each layer's own name.
            return new AnimatorStateInfo
            {
                name = s.name,
                normalizedTime = s.length > 0 ? time / s.length : 0f,
                length = s.length,
                speed = speed,
                loop = s.loop,
                fullPathHash = StringToHash("Base Layer." + s.name)
            };
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { var l = Layer(layerIndex); return Info(l.current, l.time, speed); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { var l = Layer(layerIndex); return Info(l.next, l.nextTime, speed); }

        bool Holds(string condition)
        {
            string c = condition.Trim();
            foreach (var op in new[] { "==", "!=", ">", "<" })
            {
                int i = c.IndexOf(op, StringComparison.Ordinal);
                if (i <= 0) continue;
                string name = c.Substring(0, i).Trim();
                float v = float.Parse(c.Substring(i + op.Length).Trim(), System.Globalization.CultureInfo.InvariantCulture);
                object p;
                parameters.TryGetValue(name, out p);
                float x = p is int ? (int)p : p is float ? (float)p : 0f;
                switch (op)
                {
                    case "==": return x == v;
                    case "!=": return x != v;
                    case ">": return x > v;
                    default: return x < v;
                }
            }
            if (c.StartsWith("!")) return !GetBool(c.Substring(1));
            return triggers.Contains(c) || GetBool(c);
        }

        internal override void EngineUpdate()
        {
            if (controller == null) return;
            float dt = Time.deltaTime * speed;
            foreach (int layer in controller.states.Select(s => s.layer).Distinct().ToArray())
            {
                var l = Layer(layer);
                if (l.current == null) continue;
                l.time += dt;
                // A state that does not loop stops at its length here, so its normalizedTime stays
                // at 1; in Unity it keeps growing past 1.
                if (!l.current.loop && l.current.length > 0 && l.time > l.current.length && l.next == null) l.time = l.current.length;
                if (l.next != null)
                {
                    l.nextTime += dt;
                    l.transitionLeft -= Math.Abs(dt);
                    if (l.transitionLeft <= 0)
                    {
                        l.current = l.next;
                        l.time = l.nextTime;
                        l.next = null;
                    }
                    continue;
                }
                float norm = l.current.length > 0 ? l.time / l.current.length : 1f;
                foreach (var t in controller.transitions)
                {
                    if (t.from != null && t.from != l.current.name) continue;
                    if (t.from == null && t.to == l.current.name) continue;
                    var target = controller.states.FirstOrDefault(s => s.name == t.to && s.layer == layer);
                    if (target == null) continue;
                    if (t.exitTime >= 0 && norm < t.exitTime) continue;
                    if (!t.conditions.All(Holds)) continue;
                    foreach (var c in t.conditions) triggers.Remove(c.Trim());
                    l.next = target;
                    l.nextTime = 0f;
                    l.transitionLeft = t.duration;
                    if (t.duration <= 0) { l.current = target; l.time = 0; l.next = null; }
                    break;
                }
            }
        }
    }

    // ---------------- legacy Animation ----------------

    public class AnimationState
    {
        internal bool playing;
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length { get { return clip == null ? 0f : clip.length; } }
    }

    public class Animation : Behaviour
    {
        List<AnimationState> states = new List<AnimationState>();
        List<string> queue = new List<string>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        internal override void AfterClone(Component source)
        {
            states = new List<AnimationState>();
            queue = new List<string>();
            foreach (var s in ((Animation)source).states)
                states.Add(new AnimationState { name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode });
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip.wrapMode });
        }

        // A clip the scene never named gets a blank placeholder of one second.
        public AnimationState this[string name]
        {
            get
            {
                var s = states.FirstOrDefault(x => x.name == name);
                if (s == null)
                {
                    // Unity's indexer gives null for a name that has no state; here a placeholder
                    // state is added and kept in the list.
                    AddClip(clip != null && clip.name == name ? clip : new AnimationClip { name = name }, name);
                    s = states[states.Count - 1];
                }
                return s;
            }
        }

        public bool isPlaying { get { return states.Any(s => s.playing); } }

        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            var s = this[animation];
            foreach (var o in states) if (o != s) { o.playing = false; o.time = 0; }
            if (!s.playing) s.time = s.speed < 0 && s.time == 0 ? s.length : s.time;
            s.playing = true;
            return true;
        }
        public void CrossFade(string animation) { Play(animation); }
        /// <summary>
        /// fadeLength is ignored: the clip starts at once and the others stop, with no fade as in
        /// Unity.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
        public AnimationState PlayQueued(string animation, QueueMode queue)
        {
            if (queue == QueueMode.PlayNow || !isPlaying) Play(animation);
            else this.queue.Add(animation);
            return this[animation];
        }
        public AnimationState CrossFadeQueued(string animation) { return PlayQueued(animation); }
        public void Stop() { foreach (var s in states) { s.playing = false; s.time = 0; } queue.Clear(); }
        /// <summary>
        /// Does nothing, where Unity applies the current pose of each playing clip.
        /// </summary>
        public void Sample() { }

        internal override void EngineEnable()
        {
            if (playAutomatically && clip != null && !isPlaying) Play();
        }

        internal override void EngineUpdate()
        {
            foreach (var s in states)
            {
                if (!s.playing) continue;
                s.time += Time.deltaTime * s.speed;
                WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
                float len = s.length;
                if (mode == WrapMode.Loop || mode == WrapMode.PingPong)
                {
                    // PingPong time keeps counting past the length here and never runs backward,
                    // unlike Unity, where it bounces between the two ends.
                    if (len > 0 && mode == WrapMode.Loop) s.time = s.time % len < 0 ? s.time % len + len : s.time % len;
                    continue;
                }
                if (mode == WrapMode.ClampForever) { s.time = Mathf.Clamp(s.time, 0, len); continue; }
                if (s.time >= len || s.time < 0) { s.playing = false; s.time = 0; }
            }
            if (queue.Count > 0 && !isPlaying)
            {
                string next = queue[0];
                queue.RemoveAt(0);
                Play(next);
            }
        }
    }
}
