// Stand-in for the Unity engine: rays hit collider boxes and overlapping colliders send trigger messages; nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }

        public float distance { get; set; }

        public Collider collider { get; set; }
    }

    public struct Plane
    {
        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            normal = inNormal.normalized;
            distance = -Vector3.Dot(normal, inPoint);
        }

        public Vector3 normal { get; set; }

        public float distance { get; set; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }

        public Vector3 size { get; set; }

        public Vector3 min => center - size / 2f;

        public Vector3 max => center + size / 2f;

        public bool Intersects(Bounds b)
        {
            return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
        }
    }

    public abstract class Collider : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

        /// <summary>
        /// MeshCollider overrides neither box member, so here it acts as a unit cube around its
        /// transform, not the shape of its mesh.
        /// </summary>
        internal virtual Vector3 BoxCenter => Vector3.zero;

        internal virtual Vector3 BoxSize => Vector3.one;

        internal bool Live => _enabled && !_destroyed && gameObject.activeInHierarchy;

        public Bounds bounds => BoxBounds(transform, BoxCenter, BoxSize);

        internal static IEnumerable<Vector3> BoxCorners(Transform t, Vector3 center, Vector3 size)
        {
            for (int i = 0; i < 8; i++)
            {
                yield return t.TransformPoint(center + Vector3.Scale(size / 2f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1)));
            }
        }

        internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            Vector3 max = -min;
            foreach (Vector3 w in BoxCorners(t, center, size))
            {
                min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
                max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
            }

            return new Bounds((min + max) / 2f, max - min);
        }

        /// <summary>
        /// Slab test against the collider's box in its own space.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = BoxCenter - BoxSize / 2f;
            Vector3 max = BoxCenter + BoxSize / 2f;
            float tMin = float.MinValue;
            float tMax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        return false;
                    }

                    continue;
                }

                float t1 = (min[i] - o[i]) / d[i];
                float t2 = (max[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
            }

            if (tMax < tMin || tMax < 0f)
            {
                return false;
            }

            // A ray that starts inside the box hits it here at distance 0, while Unity's raycasts
            // miss colliders they start inside.
            float t = Math.Max(tMin, 0f);
            Vector3 point = ray.origin + ray.direction * t;
            if (t > maxDistance)
            {
                return false;
            }

            hitInfo = new RaycastHit { point = point, distance = t, collider = this };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 BoxCenter => center;

        internal override Vector3 BoxSize => size;
    }

    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
    }

    public static class Physics
    {
        private static readonly HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.MaxValue);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            bool found = false;
            // Unity's default raycast skips the Ignore Raycast layer, while here layers are
            // ignored and every live collider can be hit.
            foreach (Collider c in Colliders())
            {
                if (c.Raycast(ray, out RaycastHit hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }

            return found;
        }

        private static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in SceneManagement.SceneManager.AllObjects())
            {
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.Live)
                    {
                        list.Add(c);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Run once a frame by the engine loop: sends OnTriggerEnter and OnTriggerExit for pairs of
        /// colliders that began or ceased to overlap, where a behaviour on one side listens. A
        /// blank placeholder that such a collider overlaps gets a blank box collider then.
        /// </summary>
        internal static void UpdateTriggers()
        {
            List<Collider> colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            // Unity sends trigger messages only when one collider is a trigger and a Rigidbody is
            // involved, while here any overlap with a collider whose object has a listening
            // behaviour counts.
            foreach (Collider listener in colliders.FindAll(Listens))
            {
                Bounds bounds = listener.bounds;
                foreach (GameObject go in SceneManagement.SceneManager.AllObjects())
                {
                    if (go == listener.gameObject || !go.activeInHierarchy)
                    {
                        continue;
                    }

                    Collider[] others = go.GetComponents<Collider>();
                    if (others.Length == 0 && go._placeholder && bounds.Intersects(Collider.BoxBounds(go.transform, Vector3.zero, Vector3.one)))
                    {
                        others = new Collider[] { go.GetComponent<BoxCollider>() };
                    }

                    foreach (Collider other in others)
                    {
                        if (other.Live && bounds.Intersects(other.bounds))
                        {
                            now.Add(listener.GetInstanceID() < other.GetInstanceID() ? (listener, other) : (other, listener));
                        }
                    }
                }
            }

            foreach ((Collider a, Collider b) in now)
            {
                if (!_touching.Contains((a, b)))
                {
                    Send(a, b, "OnTriggerEnter");
                }
            }

            foreach ((Collider a, Collider b) in _touching)
            {
                if (!now.Contains((a, b)))
                {
                    Send(a, b, "OnTriggerExit");
                }
            }

            _touching.Clear();
            _touching.UnionWith(now);
        }

        private static bool Listens(Collider c)
        {
            foreach (MonoBehaviour mb in c.gameObject.GetComponents<MonoBehaviour>())
            {
                if (mb.Handles("OnTriggerEnter") || mb.Handles("OnTriggerExit"))
                {
                    return true;
                }
            }

            return false;
        }

        private static void Send(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour mb in a.gameObject.GetComponents<MonoBehaviour>())
            {
                if (b)
                {
                    mb.Send(message, b);
                }
            }

            foreach (MonoBehaviour mb in b.gameObject.GetComponents<MonoBehaviour>())
            {
                if (a)
                {
                    mb.Send(message, a);
                }
            }
        }
    }
}
