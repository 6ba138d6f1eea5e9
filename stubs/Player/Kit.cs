// Stand-in for the host: Kit, the small helpers that scene builders use (objects by path, placeholders, fields by name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace WackAttackPlayer
{
    // Marks a static method that builds the named scene: `[Scene("Collector")] static void Build() {...}`.
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SceneAttribute : Attribute
    {
        public readonly string Name;
        public SceneAttribute(string name) { Name = name; }
    }

    public static class Kit
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // The object at "a/b/c" (parents made as needed; an existing one at that path is reused), with a tag and components.
        public static GameObject Obj(string path, string tag, params Type[] components)
        {
            GameObject go = null;
            Transform parent = null;
            foreach (var part in path.Split('/'))
            {
                Transform found = parent != null ? parent.Find(part) : Host.FindAny(part, true);
                go = found != null ? found.gameObject : new GameObject(part);
                if (found == null && parent != null) go.transform.SetParent(parent, false);
                parent = go.transform;
            }
            if (tag != null) go.tag = tag;
            foreach (var t in components) if (t != null) go.AddComponent(t);
            return go;
        }
        public static GameObject Obj(string path, params Type[] components) { return Obj(path, null, components); }

        // The object at "a/b" (made as needed) placed at a world position.
        public static GameObject Point(string path, float x, float y, float z, string tag = null)
        {
            var go = Obj(path, tag);
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        // A game class by name, when it exists yet (null otherwise).
        public static Type Type(string className) { return Host.FindType(className); }

        // Adds a component by class name when that class exists; null otherwise.
        public static Component Add(GameObject go, string className)
        {
            Type t = Type(className);
            return t == null ? null : go.AddComponent(t);
        }

        // An object built outside the scene (a prefab): Instantiate copies it.
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = Host.NewPrefab(name);
            foreach (var t in components) go.AddComponent(t);
            return go;
        }

        // The Main Camera at a position, looking at a point.
        public static Camera MainCamera(Vector3 position, Vector3 lookAt, string path = "Main Camera")
        {
            var go = Obj(path, "MainCamera");
            var cam = go.GetComponent<Camera>() ?? go.AddComponent<Camera>();
            go.transform.position = position;
            go.transform.LookAt(lookAt);
            return cam;
        }

        // ---- blank placeholders for the art ----
        public static Texture2D Tex(string name, int width = 64, int height = 64) { var t = new Texture2D(width, height); t.name = name; return t; }
        public static AudioClip Clip(string name, float seconds = 1f) { return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false); }
        public static GUISkin Skin(string name) { return new GUISkin { name = name }; }
        public static Font Font(string name) { return new Font(name); }
        public static Material Mat(string name) { return new Material { name = name }; }
        public static AnimationClip Anim(string name, float length = 1f, WrapMode wrap = WrapMode.Default) { return new AnimationClip { name = name, length = length, wrapMode = wrap }; }

        // Legacy Animation with named clips "name:seconds" (seconds default 1); the first is its default clip.
        public static Animation Clips(GameObject go, params string[] clips)
        {
            var anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
            foreach (var c in clips)
            {
                string[] p = c.Split(':');
                var clip = Anim(p[0], p.Length > 1 ? float.Parse(p[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
                anim.AddClip(clip, clip.name);
                if (anim.clip == null) anim.clip = clip;
            }
            return anim;
        }

        // ---- fields ----
        // Sets a field or property by name (any access) on a component or object.
        public static void Set(object target, string member, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(member, AnyInstance | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
                var p = t.GetProperty(member, AnyInstance | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType), null); return; }
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        // Reads a field or property by name (any access).
        public static object Get(object target, string member)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(member, AnyInstance | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
                var p = t.GetProperty(member, AnyInstance | BindingFlags.DeclaredOnly);
                if (p != null && p.CanRead && p.GetIndexParameters().Length == 0) return p.GetValue(target, null);
            }
            throw new MissingMemberException(target.GetType().Name, member);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            var arr = value as Array;
            if (arr != null && type.IsArray)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Convert(arr.GetValue(i), type.GetElementType()), i);
                return copy;
            }
            var go = value as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (type.IsEnum) return Enum.ToObject(type, value);
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        // Gives every empty art field of a component (textures, clips, skins, fonts, materials)
        // a blank placeholder named after the field, as the scene would have given it its art.
        public static T Fill<T>(T component) where T : Component
        {
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic || f.IsInitOnly || f.IsLiteral) continue;
                    object current = f.GetValue(component);
                    if (current != null && !(current is Object && !(Object)current)) continue;
                    object value = Placeholder(f.FieldType, f.Name);
                    if (value != null) f.SetValue(component, value);
                }
            return component;
        }

        static object Placeholder(Type type, string name)
        {
            if (type == typeof(Texture) || type == typeof(Texture2D)) return Tex(name);
            if (type == typeof(AudioClip)) return Clip(name);
            if (type == typeof(GUISkin)) return Skin(name);
            if (type == typeof(Font)) return Font(name);
            if (type == typeof(Material)) return Mat(name);
            return null;
        }
    }
}
