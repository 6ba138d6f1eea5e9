// Stand-in for the Unity engine: Object, the base of every engine object (name, Instantiate, Destroy, null when destroyed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Gives each engine object an id from a shared counter and a destroyed flag, so a destroyed
    /// object compares equal to null and tests false. Instantiate clones a GameObject's whole
    /// hierarchy and maps each source object to its clone, then copies component fields, pointing
    /// references inside the hierarchy at their clones. Destroy hands the object to Lifecycle to be
    /// removed later.
    /// </summary>
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) && IsNull(b)) return true;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)CloneObject(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)CloneObject(original, position, rotation, null); }

        static Object CloneObject(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                // Assets with a copy constructor (Material) copy through it; others field by field.
                var ctor = original.GetType().GetConstructor(new[] { original.GetType() });
                Object copy = ctor != null ? (Object)ctor.Invoke(new object[] { original }) : (Object)original.MemberwiseClone();
                copy.ResetIdentity(original.name + "(Clone)");
                return copy;
            }
            GameObject source = go ?? comp.gameObject;
            Lifecycle.Suspend();
            GameObject clone;
            try
            {
                var map = new Dictionary<Object, Object>();
                clone = CloneHierarchy(source, map);
                clone.name = source.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component)
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                if (parent != null) clone.transform.SetParent(parent, false);
                if (position.HasValue) clone.transform.position = position.Value;
                if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            }
            finally { Lifecycle.Resume(); }
            if (comp != null) return clone.GetComponents<Component>()[Array.IndexOf(source.GetComponents<Component>(), comp)];
            return clone;
        }

        void ResetIdentity(string newName)
        {
            id = ++nextId;
            destroyed = false;
            objName = newName;
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, true);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.SetActiveSilently(src.activeSelf);
            map[src] = dst;
            foreach (var c in src.ComponentList)
            {
                Component nc = c is Transform ? dst.transform : dst.AddComponent(c.GetType());
                map[c] = nc;
            }
            Transform st = src.transform, dt = dst.transform;
            dt.SetLocal(st.localPosition, st.localRotation, st.localScale);
            for (int i = 0; i < st.childCount; i++)
            {
                GameObject child = CloneHierarchy(st.GetChild(i).gameObject, map);
                child.transform.SetParent(dt, false);
            }
            return dst;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        /// <summary>
        /// Every instance field declared below the engine base types is copied, private and
        /// readonly ones too. Unity copies only serialized fields and leaves the others at their
        /// defaults.
        /// </summary>
        internal static FieldInfo[] CopyableFields(Type t)
        {
            FieldInfo[] result;
            if (fieldCache.TryGetValue(t, out result)) return result;
            var list = new List<FieldInfo>();
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Transform); k = k.BaseType)
                list.AddRange(k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[t] = list.ToArray();
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform) return;
            var b = src as Behaviour;
            if (b != null) ((Behaviour)dst).SetEnabledSilently(b.enabled);
            foreach (var f in CopyableFields(src.GetType()))
                f.SetValue(dst, Remap(f.GetValue(src), map));
            dst.AfterClone(src);
        }

        /// <summary>
        /// Only engine objects, and arrays or generic lists of them, are remapped or copied anew.
        /// Other arrays, lists and class-typed values stay shared with the original here, where
        /// Unity deep-copies serialized values.
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            var o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            var arr = value as Array;
            if (arr != null && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
            {
                var copy = (Array)arr.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        // ---- Destroy ----
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Lifecycle.ScheduleDestroy(obj, t);
        }

        internal virtual void DestroyInternal() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // ---- Find ----
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.All)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (var c in go.ComponentList)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }
    }
}
