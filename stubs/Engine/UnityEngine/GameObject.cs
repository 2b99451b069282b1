// Stand-in for UnityEngine.GameObject: the object tree, activation, components and placeholder answers.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static long serial;

        internal readonly long id = ++serial;
        internal readonly List<Component> components = new List<Component>();
        internal bool isPlaceholder;
        internal int sceneHandle;     // meaningful on roots; 0 = asset (no scene)
        bool _activeSelf = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, SceneManager.ActiveHandle) { }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, int sceneHandle)
        {
            this.name = name;
            this.sceneHandle = sceneHandle;
            Transform t = new Transform();
            t._go = this;
            components.Add(t);
            if (sceneHandle != 0) EngineLoop.AddRoot(this);
        }

        public Transform transform => components.Count > 0 ? (Transform)components[0] : null;

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !_activeSelf) return false;
                Transform p = transform._parent;
                return p == null ? sceneHandle != 0 : p.gameObject.activeInHierarchy;
            }
        }

        public Scene scene => SceneManager.SceneOf(transform.root.gameObject.sceneHandle);

        public void SetActive(bool value)
        {
            if (_activeSelf == value || destroyed) return;
            _activeSelf = value;
            SyncTree();
        }

        internal void MoveToScene(int handle)
        {
            if (sceneHandle == handle) return;
            bool wasRoot = sceneHandle != 0;
            sceneHandle = handle;
            if (!wasRoot && handle != 0) EngineLoop.AddRoot(this);
            if (wasRoot && handle == 0) EngineLoop.RemoveRoot(this);
            SyncTree();
        }

        // Sends Awake/OnEnable/OnDisable as the activation of this object and its children now asks.
        internal void SyncTree()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb) mb.Sync();
            if (destroyed) return;
            foreach (Transform child in transform._children.ToArray())
                child.gameObject.SyncTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform rt) return rt;
                return ReplaceTransform();
            }
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
                throw new ArgumentException("Cannot add component of type " + type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c._go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.Register(mb);
            Wiring.Wire(c);
            if (c is MonoBehaviour m && activeInHierarchy) m.Sync();
            return c;
        }

        RectTransform ReplaceTransform()
        {
            Transform old = transform;
            RectTransform rt = new RectTransform();
            rt._go = this;
            rt._parent = old._parent;
            rt._children = old._children;
            rt._localPosition = old._localPosition;
            rt._localRotation = old._localRotation;
            rt._localScale = old._localScale;
            foreach (Transform child in rt._children) child._parent = rt;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rt;
            components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            // On a blank placeholder, a missing component is made and added here, while Unity's
            // GetComponent never adds one and gives null.
            if (isPlaceholder && CanMake(typeof(T))) return (T)(object)AddComponent(typeof(T));
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            if (isPlaceholder && CanMake(type)) return AddComponent(type);
            return null;
        }

        static bool CanMake(Type t) => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract;

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            if (all.Length > 0) return all[0];
            // When nothing is found, a placeholder falls back to GetComponent, which makes the
            // component on the object itself, while Unity gives null.
            return isPlaceholder ? GetComponent<T>() : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t) list.Add(t);
            foreach (Transform child in go.transform._children)
                Collect(child.gameObject, includeInactive, list);
        }

        /// <summary>
        /// Inactive objects are searched too in this stub, unlike Unity, whose default call skips
        /// components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t._parent)
                foreach (Component c in t.gameObject.components)
                    if (c is T r) return r;
            return default;
        }

        // Finds an active object in the loaded scenes by name, or by path with '/'.
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in EngineLoop.Roots())
            {
                GameObject found = FindIn(root, parts, fromRoot);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string[] parts, bool onlyHere)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == parts[0])
            {
                GameObject cur = go;
                for (int i = 1; i < parts.Length && cur != null; i++)
                {
                    GameObject next = null;
                    foreach (Transform c in cur.transform._children)
                        if (c.gameObject.name == parts[i] && c.gameObject.activeInHierarchy) { next = c.gameObject; break; }
                    cur = next;
                }
                if (cur != null) return cur;
            }
            if (onlyHere) return null;
            foreach (Transform c in go.transform._children.ToArray())
            {
                GameObject found = FindIn(c.gameObject, parts, false);
                if (found != null) return found;
            }
            return null;
        }
    }
}
