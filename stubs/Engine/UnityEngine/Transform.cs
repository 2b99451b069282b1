// Stand-in for UnityEngine.Transform and RectTransform: parent, children, paths and local placement.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps local offset, rotation and scale, derives world position and scale up the parent
    /// chain, and through SetParent moves objects between child lists and EngineLoop's scene roots.
    /// </summary>
    public class Transform : Component
    {
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }

        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }

        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }

        // Rotation is kept but not applied to positions: world placement is offset and scale only.
        public Vector3 eulerAngles { get => localEulerAngles; set => localEulerAngles = value; }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition);
            set => _localPosition = _parent == null ? value : Unscale(value - _parent.position, _parent.lossyScale);
        }

        static Vector3 Unscale(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0 ? v.x : v.x / s.x, s.y == 0 ? v.y : v.y / s.y, s.z == 0 ? v.z : v.z / s.z);

        public Transform parent { get => _parent; set => SetParent(value); }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == _parent) return;
            for (Transform t = parent; t != null; t = t._parent)
                if (t == this) return;
            Vector3 pos = position, scale = lossyScale;
            int handle = root.gameObject.sceneHandle;
            if (_parent != null) _parent._children.Remove(this);
            else EngineLoop.RemoveRoot(gameObject);
            _parent = parent;
            if (parent != null)
            {
                parent._children.Add(this);
                gameObject.sceneHandle = 0;
            }
            else
            {
                gameObject.sceneHandle = handle;
                if (handle != 0) EngineLoop.AddRoot(gameObject);
            }
            if (worldPositionStays)
            {
                position = pos;
                _localScale = _parent == null ? scale : Unscale(scale, _parent.lossyScale);
            }
            gameObject.SyncTree();
        }

        /// <summary>
        /// A root gives 0 and SetSiblingIndex leaves it alone in this stub, while Unity orders root
        /// objects within their scene.
        /// </summary>
        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            List<Transform> list = _parent._children;
            list.Remove(this);
            if (index < 0) index = 0;
            if (index > list.Count) index = list.Count;
            list.Insert(index, this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        // Finds a descendant by a '/' path of names; on a placeholder, a missing path is made.
        public Transform Find(string path)
        {
            Transform cur = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in cur._children)
                    if (c.gameObject.name == part) { next = c; break; }
                if (next == null)
                {
                    if (!gameObject.isPlaceholder) return null;
                    GameObject made = new GameObject(part, 0) { isPlaceholder = true };
                    made.transform.SetParent(cur, false);
                    next = made.transform;
                }
                cur = next;
            }
            return cur;
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t._parent)
                if (t == parent) return true;
            return false;
        }
    }

    public sealed class RectTransform : Transform
    {
        Vector2 _sizeDelta = new Vector2(100, 100);

        /// <summary>
        /// In this stub this is the local x and y; Unity measures it from the anchors' reference
        /// point.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }

        /// <summary>
        /// The rect is always centred, as with a pivot of 0.5 and 0.5; Unity offsets it by the
        /// pivot.
        /// </summary>
        public Rect rect => new Rect(-_sizeDelta.x / 2, -_sizeDelta.y / 2, _sizeDelta.x, _sizeDelta.y);
    }
}
