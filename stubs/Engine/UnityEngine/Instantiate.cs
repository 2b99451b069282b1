// Stand-in for Unity's serialization at work: field wiring with blank placeholders, and copying object trees (Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Serialized
    {
        internal static readonly Assembly Engine = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The instance fields Unity would serialize, base classes first, up to the engine's own classes.
        internal static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t.Assembly != Engine; t = t.BaseType)
            {
                List<FieldInfo> level = new List<FieldInfo>();
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (Is(f)) level.Add(f);
                list.InsertRange(0, level);
            }
            return list;
        }

        internal static bool Is(FieldInfo f) =>
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && !f.IsLiteral && TypeOk(f.FieldType);

        static bool TypeOk(Type t)
        {
            // Every value type passes here, while Unity serializes a custom struct only when it
            // carries the Serializable attribute.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return TypeOk(t.GetElementType());
            if (IsList(t)) return TypeOk(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsObjectType(Type t) => typeof(Object).IsAssignableFrom(t);
    }

    // Gives a new component's null serialized Object fields blank placeholders (as a scene or prefab would).
    internal static class Wiring
    {
        const int MaxDepth = 4;
        static int depth;

        /// <summary>
        /// Unity itself creates nothing for an unassigned field, which stays null. These
        /// placeholders exist only in this stub, and nesting stops at MaxDepth levels of wiring.
        /// </summary>
        internal static void Wire(Component c)
        {
            Type type = c.GetType();
            if (type.Assembly == Serialized.Engine || depth >= MaxDepth) return;
            depth++;
            try
            {
                foreach (FieldInfo f in Serialized.Fields(type))
                {
                    Type ft = f.FieldType;
                    object value = f.GetValue(c);
                    if (Serialized.IsObjectType(ft))
                    {
                        if (Object.IsNull(value as Object))
                        {
                            Object made = Make(c, f.Name, ft);
                            if (made != null) f.SetValue(c, made);
                        }
                    }
                    else if (value == null && ft.IsArray && Serialized.IsObjectType(ft.GetElementType()))
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (value == null && Serialized.IsList(ft) && Serialized.IsObjectType(ft.GetGenericArguments()[0]))
                        f.SetValue(c, Activator.CreateInstance(ft));
                }
            }
            finally
            {
                depth--;
            }
        }

        static Object Make(Component owner, string name, Type type)
        {
            if (type.IsAbstract || type == typeof(Object)) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = new GameObject(name, 0) { isPlaceholder = true };
                child.transform.SetParent(owner.transform, false);
                if (type == typeof(GameObject)) return child;
                return child.AddComponent(type);
            }
            try
            {
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }
    }

    // Copies a tree of objects with their components; references into the tree point at the copies.
    internal static class Cloner
    {
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly HashSet<Type> core = new HashSet<Type>
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform),
        };

        internal static GameObject CloneTree(GameObject original, Transform parent) => CloneTree(original, parent, out _);

        internal static GameObject CloneTree(GameObject original, Transform parent, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Copy(original, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
                if (kv.Value is Component c) Remap(c, map);
            if (parent != null)
                copy.transform.SetParent(parent, false);
            else
            {
                copy.sceneHandle = SceneManager.ActiveHandle;
                EngineLoop.AddRoot(copy);
                copy.SyncTree();
            }
            return copy;
        }

        static GameObject Copy(GameObject o, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(o.name, 0) { isPlaceholder = o.isPlaceholder };
            if (!o.activeSelf) g.SetActive(false);
            map[o] = g;
            g.components.Clear();
            foreach (Component c in o.components)
            {
                Component k = (Component)c.ShallowCopy();
                k._go = g;
                if (k is Transform t)
                {
                    t._parent = null;
                    t._children = new List<Transform>();
                }
                if (k is MonoBehaviour mb)
                {
                    mb.awoken = mb.enabledSent = mb.started = false;
                    EngineLoop.Register(mb);
                }
                g.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in o.transform._children)
            {
                GameObject cg = Copy(child.gameObject, map);
                cg.transform._parent = g.transform;
                g.transform._children.Add(cg.transform);
            }
            return g;
        }

        // Game classes keep only what Unity serializes (the rest as their constructor makes it);
        // engine classes keep every field. Object references, arrays and lists are remapped into the copy.
        static void Remap(Component k, Dictionary<Object, Object> map)
        {
            Type type = k.GetType();
            Component fresh = null;
            for (Type t = type; t != null && !core.Contains(t); t = t.BaseType)
            {
                bool game = t.Assembly != Serialized.Engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (game && !Serialized.Is(f))
                    {
                        if (fresh == null) fresh = (Component)Activator.CreateInstance(type, true);
                        f.SetValue(k, f.GetValue(fresh));
                        continue;
                    }
                    object v = f.GetValue(k);
                    object nv = Map(v, map, game);
                    if (!ReferenceEquals(v, nv)) f.SetValue(k, nv);
                }
            }
        }

        static object Map(object v, Dictionary<Object, Object> map, bool deep)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case UnityEventBase _: return Activator.CreateInstance(v.GetType(), true);
                case Array a:
                {
                    Array copy = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map, deep), i);
                    return copy;
                }
            }
            Type t = v.GetType();
            if (Serialized.IsList(t) && (deep || Serialized.IsObjectType(t.GetGenericArguments()[0])))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) list.Add(Map(item, map, deep));
                return list;
            }
            // Only one level is copied here, so reference fields inside a serializable class
            // instance stay shared with the original, while Unity's copy duplicates nested
            // serializable data as well.
            if (deep && t.IsClass && !(v is Delegate)) return memberwiseClone.Invoke(v, null);
            return v;
        }
    }
}
