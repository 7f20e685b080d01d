// Stand-in for the Unity engine: UnityEngine.Object with Unity's null and bool semantics for destroyed objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId = 1;
        private readonly int _id = _nextId++;
        private string _name;
        internal bool _destroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public int GetInstanceID() => _id;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o._destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a;
            bool bNull = !b;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => _id;

        public override string ToString() => _name + " (" + GetType().Name + ")";

        internal virtual void DestroyNow()
        {
            _destroyed = true;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (!obj)
            {
                return;
            }

            if (t > 0f)
            {
                EngineLoop.Delay(t, () => Destroy(obj));
                return;
            }

            // Unity only destroys the object at the end of the current frame, while this stub
            // destroys it at once.
            obj.DestroyNow();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                go.transform.root.gameObject._keepOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// Without a parent the copy keeps the original's world pose; under one, its local pose.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            // Unity names the copy with a "(Clone)" suffix, while here the copy keeps the
            // original's name.
            GameObject copy = source.CloneHierarchy();
            if (parent == null)
            {
                copy.transform.position = source.transform.position;
                copy.transform.rotation = source.transform.rotation;
            }
            else
            {
                copy.transform.SetParent(parent, false);
            }

            copy.ActivateTree();
            if (original is GameObject)
            {
                return (T)(Object)copy;
            }

            return (T)(Object)copy.GetComponent(original.GetType());
        }

        /// <summary>
        /// Copies fields of a cloned component, pointing references into the source hierarchy at
        /// their clones, as Unity's Instantiate does.
        /// </summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(from);
                    if (value is Object o && map.TryGetValue(o, out Object mapped))
                    {
                        value = mapped;
                    }

                    f.SetValue(to, value);
                }
            }
        }
    }

    /// <summary>
    /// Assets asked for by name are blank placeholders kept per name.
    /// </summary>
    public class Asset : Object
    {
    }

    public static class Assets
    {
        private static readonly Dictionary<string, Object> _byName = new Dictionary<string, Object>();

        public static T Get<T>(string name) where T : Object, new()
        {
            string key = typeof(T).Name + ":" + name;
            if (!_byName.TryGetValue(key, out Object o))
            {
                o = new T { name = name };
                _byName[key] = o;
            }

            return (T)o;
        }
    }
}
