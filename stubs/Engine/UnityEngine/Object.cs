// Stand-in for UnityEngine.Object: names, destroyed-is-null equality, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name = "";

        // A component's name is its GameObject's.
        public string name
        {
            get => this is Component c && c._go != null ? c._go.name : _name;
            set
            {
                if (this is Component c && c._go != null) c._go.name = value;
                else _name = value ?? "";
            }
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            if (other is Object o) return this == o;
            return other == null && destroyed;
        }

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        public static Object Instantiate(Object original) => Instantiate(original, null);

        public static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.CloneTree(go, parent);
            if (original is Component c)
            {
                Cloner.CloneTree(c.gameObject, parent, out Dictionary<Object, Object> map);
                return map[c];
            }
            // Unity copies an asset's serialized data. Here a non-scene asset is a
            // member-by-member copy, so its array, list and other reference fields stay shared
            // with the original.
            Object asset = original.ShallowCopy();
            asset.name = original.name + "(Clone)";
            return asset;
        }

        public static void Destroy(Object obj) => EngineLoop.QueueDestroy(obj);

        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

        // The first component of type T in the loaded scenes, in tree order.
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (GameObject root in EngineLoop.Roots())
            {
                T found = root.GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
                if (found != null) return found;
            }
            return null;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            // Unity only warns when given an object that is not a root, and keeps nothing. Here
            // the whole tree under its root is moved to the DontDestroyOnLoad scene.
            go.transform.root.gameObject.MoveToScene(SceneManager.DontDestroyScene);
        }
    }
}
