// Stand-in for UnityEngine.Component and Behaviour: a part of a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _go;

        public GameObject gameObject => _go;

        public Transform transform => _go?.transform;

        public T GetComponent<T>() => _go.GetComponent<T>();

        public Component GetComponent(Type type) => _go.GetComponent(type);

        public T[] GetComponents<T>() => _go.GetComponents<T>();

        public T GetComponentInChildren<T>() => _go.GetComponentInChildren<T>();

        public T GetComponentInChildren<T>(bool includeInactive) => _go.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>() => _go.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => _go.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => _go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb) mb.Sync();
            }
        }

        public bool isActiveAndEnabled => _enabled && _go != null && _go.activeInHierarchy;
    }
}
