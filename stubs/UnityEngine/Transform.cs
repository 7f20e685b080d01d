// Stand-in for the Unity engine: the Transform hierarchy with local and world poses.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => _children.Count;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 up => rotation * Vector3.up;

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
        }

        private static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
            {
                return;
            }

            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            _parent?._children.Remove(this);
            _parent = p;
            _parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }

            if (wasActive != gameObject.activeInHierarchy && !_destroyed)
            {
                NotifyActive(gameObject.activeInHierarchy);
            }
        }

        internal Transform GetChildAt(int index) => _children[index];

        /// <summary>
        /// On a placeholder, blank children named by their index are made up to the one asked for.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (gameObject._placeholder && index >= _children.Count)
            {
                new GameObject(_children.Count.ToString(), true).transform.SetParent(this, false);
            }

            // Off a placeholder, an index out of range throws the list's
            // ArgumentOutOfRangeException, where Unity throws a UnityException for a child out of
            // bounds.
            return _children[index];
        }

        /// <summary>
        /// Finds a child by a path of names; on a placeholder the missing children are made blank.
        /// </summary>
        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in current._children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }

                if (next == null && current.gameObject._placeholder)
                {
                    next = new GameObject(part, true).transform;
                    next.SetParent(current, false);
                }

                if (next == null)
                {
                    return null;
                }

                current = next;
            }

            return current;
        }

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        internal void CopyPose(Transform from)
        {
            localPosition = from.localPosition;
            localRotation = from.localRotation;
            localScale = from.localScale;
            if (this is RectTransform rt && from is RectTransform fr)
            {
                rt.sizeDelta = fr.sizeDelta;
            }
        }

        /// <summary>
        /// Sends the activation messages of the behaviours under this transform.
        /// </summary>
        internal void NotifyActive(bool active)
        {
            foreach (Component c in gameObject._components.ToArray())
            {
                if (c is Animator animator && active)
                {
                    animator.Restart();
                }

                if (c is MonoBehaviour mb)
                {
                    if (active)
                    {
                        mb.Wake();
                    }
                    else if (mb._awake && mb.enabled)
                    {
                        mb.Send("OnDisable");
                    }
                }
            }

            foreach (Transform child in _children.ToArray())
            {
                if (child.gameObject._activeSelf)
                {
                    child.NotifyActive(active);
                }
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            // Mapped straight onto the local position, since there are no anchors or pivot. In
            // Unity it is measured from the anchor reference point, so the two agree only when
            // that point coincides with the parent's pivot.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
