// Stand-in for the Unity engine: the message lifecycle (Awake, OnEnable, Start, Update..., Invoke, Destroy) run in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Calls MonoBehaviour messages that it finds by reflection, caching them per type and name, in
    /// an order close to Unity's. Components added while Suspend is in force wait in a pending list
    /// until Resume activates them. Destroy and Invoke requests are kept in lists that RunFrame
    /// works through, and each frame RunFrame runs Start, the fixed steps, Update, invokes,
    /// coroutines, LateUpdate and OnGUI. Exceptions from scripts are reported and the frame goes
    /// on.
    /// </summary>
    internal static class Lifecycle
    {
        static int suspended;
        static readonly List<Component> pending = new List<Component>();
        internal static readonly List<Component> Live = new List<Component>();

        // ---- reflection ----
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!methods.TryGetValue(type, out byName)) methods[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (byName.TryGetValue(name, out found)) return found;
            var list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                list.AddRange(t.GetMethods(Flags).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                if (list.Count > 0) break;
            }
            return byName[name] = list.ToArray();
        }

        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            MethodInfo best = null;
            foreach (var m in Methods(type, name))
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return m;
                if (ps.Length == 0 && best == null) best = m;
                if (ps.Length == 1 && value == null && best == null) best = m;
            }
            return best;
        }

        internal static bool HasMethod(Type type, string name) { return Methods(type, name).Length > 0; }

        // Calls a message method; true when the behaviour has it.
        internal static bool CallMessage(MonoBehaviour mb, string name, object value, bool withValue)
        {
            var m = FindMethod(mb.GetType(), name, value);
            if (m == null) return false;
            object result = null;
            try
            {
                var ps = m.GetParameters();
                object arg = value;
                if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) arg = Activator.CreateInstance(ps[0].ParameterType);
                result = m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            var routine = result as IEnumerator;
            if (routine != null && !mb.destroyed) Coroutine.Start(mb, routine, null);
            return true;
        }

        static void Call(MonoBehaviour mb, string name) { CallMessage(mb, name, null, false); }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Host.Errors.Add(e);
            string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + at);
        }

        // ---- activation ----
        internal static void Suspend() { suspended++; }
        internal static void Resume()
        {
            if (--suspended > 0) return;
            var list = pending.ToArray();
            pending.Clear();
            foreach (var c in list)
                if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            Live.Add(c);
            if (!c.gameObject.activeInHierarchy) return;
            if (suspended > 0) pending.Add(c);
            else Activate(c);
        }

        static void Activate(Component c)
        {
            var mb = c as MonoBehaviour;
            if (!c.awoken)
            {
                c.awoken = true;
                if (mb != null) Call(mb, "Awake");
            }
            var b = c as Behaviour;
            if (b != null && !b.destroyed && b.enabled && !b.enableCalled && b.gameObject.activeInHierarchy)
            {
                b.enableCalled = true;
                if (mb != null) Call(mb, "OnEnable");
                b.EngineEnable();
            }
        }

        static void Deactivate(Component c)
        {
            var b = c as Behaviour;
            if (b == null || !b.enableCalled) return;
            b.enableCalled = false;
            var mb = c as MonoBehaviour;
            if (mb != null) Call(mb, "OnDisable");
            b.EngineDisable();
        }

        internal static void HierarchyActiveChanged(GameObject go, bool nowActive)
        {
            var objects = new List<GameObject>();
            Collect(go, objects, true);
            foreach (var g in objects)
            {
                foreach (var c in g.ComponentList.ToArray())
                {
                    if (c.destroyed) continue;
                    if (nowActive)
                    {
                        if (!g.activeInHierarchy) break;
                        if (suspended > 0) { if (!pending.Contains(c)) pending.Add(c); }
                        else Activate(c);
                    }
                    else
                    {
                        Deactivate(c);
                        var mb = c as MonoBehaviour;
                        if (mb != null) mb.StopAllCoroutines();
                    }
                }
            }
        }

        static void Collect(GameObject go, List<GameObject> into, bool top)
        {
            if (!top && !go.activeSelf) return;
            into.Add(go);
            foreach (Transform child in go.transform.Children.ToArray()) Collect(child.gameObject, into, false);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.awoken || b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b);
            else Deactivate(b);
        }

        // ---- destroy ----
        struct PendingDestroy { public Object obj; public float time; }
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new PendingDestroy { obj = obj, time = delay > 0 ? Time.time + delay : -1f });
        }

        internal static void ProcessDestroys()
        {
            if (destroys.Count == 0) return;
            var due = destroys.Where(d => d.time <= Time.time).ToArray();
            destroys.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) if (!d.obj.destroyed) DestroyNow(d.obj);
        }

        internal static void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            var comp = obj as Component;
            if (go != null)
            {
                var objects = new List<GameObject>();
                CollectAll(go, objects);
                foreach (var g in objects) foreach (var c in g.ComponentList.ToArray()) Deactivate(c);
                foreach (var g in objects) foreach (var c in g.ComponentList.ToArray()) DestroyComponent(c);
                foreach (var g in objects) g.DestroyInternal();
                if (go.transform.parent != null) go.transform.parent.Children.Remove(go.transform);
            }
            else if (comp != null)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
                Deactivate(comp);
                DestroyComponent(comp);
                comp.gameObject.ComponentList.Remove(comp);
            }
            else obj.DestroyInternal();
        }

        static void CollectAll(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.Children.ToArray()) CollectAll(child.gameObject, into);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            var mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
                CancelInvoke(mb, null);
            }
            c.DestroyInternal();
            Live.Remove(c);
            pending.Remove(c);
        }

        // ---- invoke ----
        class InvokeEntry { public MonoBehaviour mb; public string name; public float time; public float rate; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();

        internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
        {
            invokes.Add(new InvokeEntry { mb = mb, name = name, time = Time.time + delay, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour mb, string name)
        {
            invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name));
        }
        static void ProcessInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || i.time > Time.time) continue;
                if (i.mb.destroyed) { invokes.Remove(i); continue; }
                if (i.rate > 0) i.time += i.rate;
                else invokes.Remove(i);
                if (!CallMessage(i.mb, i.name, null, false))
                    Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
            }
        }

        // ---- frame passes ----
        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (var c in Live.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb != null && mb.started && mb.IsActiveAndEnabled) yield return mb;
            }
        }

        static void StartPass()
        {
            foreach (var c in Live.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.started || !mb.awoken || !mb.IsActiveAndEnabled) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        static void Pass(string message)
        {
            foreach (var mb in Running())
                if (HasMethod(mb.GetType(), message) && mb.IsActiveAndEnabled) Call(mb, message);
        }

        internal static void RunFrame()
        {
            Time.BeginFrame();
            StartPass();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.BeginFixed();
                Pass("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Coroutine.RunFixed();
                Time.EndFixed();
                ProcessDestroys();
            }
            Physics.MouseEvents();
            StartPass();
            Pass("Update");
            ProcessInvokes();
            Coroutine.RunFramePhase();
            ProcessDestroys();
            foreach (var c in Live.ToArray()) if (!(c is MonoBehaviour) && c.awoken && c.IsActiveAndEnabled) c.EngineUpdate();
            Pass("LateUpdate");
            ProcessDestroys();
            GUI.BeginFrame();
            // Each behaviour's OnGUI runs once per frame here, whereas Unity calls it several
            // times a frame, once for each GUI event such as layout and repaint.
            foreach (var mb in Running())
                if (HasMethod(mb.GetType(), "OnGUI") && mb.IsActiveAndEnabled) { GUI.BeginOnGUI(); Call(mb, "OnGUI"); }
            GUI.EndFrame();
            Coroutine.RunEndOfFrame();
            ProcessDestroys();
        }

        internal static void Reset()
        {
            invokes.Clear();
            destroys.Clear();
        }
    }
}
