// Stand-in for the Unity engine: GameObject, its components and its place in the loaded scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _keepOnLoad;
        internal bool _placeholder;

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool placeholder)
        {
            this.name = name;
            _placeholder = placeholder;
            // Every object gets a RectTransform in this stub, while a plain Unity GameObject gets
            // a Transform.
            transform = new RectTransform();
            transform.Attach(this);
            _components.Add(transform);
            SceneManager.Track(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public int layer { get; set; }

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }

            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy)
            {
                transform.NotifyActive(activeInHierarchy);
            }
        }

        /// <summary>
        /// Unity's Find returns only active objects and null when none matches, while this stub may
        /// return an inactive object and creates a blank placeholder when nothing by that name
        /// exists.
        /// </summary>
        public static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            GameObject found = null;
            foreach (GameObject go in SceneManager.AllObjects())
            {
                if (go.name == path[0] && (found == null || (!found.activeInHierarchy && go.activeInHierarchy)))
                {
                    found = go;
                }
            }

            found ??= new GameObject(path[0], true);
            return path.Length == 1 ? found : found.transform.Find(name.Substring(path[0].Length + 1))?.gameObject;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t))
            {
                return transform;
            }

            Component c = (Component)Activator.CreateInstance(t, true);
            c.Attach(this);
            _components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.Wake();
            }

            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type t)
        {
            foreach (Component c in _components)
            {
                if (t.IsInstanceOfType(c) && !c._destroyed)
                {
                    return c;
                }
            }

            // On a placeholder object, asking for a missing component adds one here, where Unity
            // would return null.
            if (_placeholder && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            {
                return AddComponent(t);
            }

            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in _components)
            {
                if (c is T t && !c._destroyed)
                {
                    list.Add(t);
                }
            }

            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            Collect(transform, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
            {
                return;
            }

            list.AddRange(t.gameObject.GetComponents<T>());
            for (int i = 0; i < t.childCount; i++)
            {
                Collect(t.GetChildAt(i), includeInactive, list);
            }
        }

        internal void RemoveComponent(Component c)
        {
            _components.Remove(c);
        }

        internal override void DestroyNow()
        {
            if (_destroyed)
            {
                return;
            }

            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                transform.GetChildAt(i).gameObject.DestroyNow();
            }

            foreach (Component c in _components.ToArray())
            {
                if (c != transform)
                {
                    c.DestroyNow();
                }
            }

            base.DestroyNow();
            transform._destroyed = true;
            transform.SetParent(null);
            SceneManager.Untrack(this);
        }

        internal GameObject CloneHierarchy()
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneInto(map, null);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map);
                }
            }

            return copy;
        }

        /// <summary>
        /// A copy of a blank placeholder is blank the same way: it stands for the same missing
        /// content.
        /// </summary>
        private GameObject CloneInto(Dictionary<Object, Object> map, Transform parent)
        {
            GameObject copy = new GameObject(name, _placeholder) { _activeSelf = _activeSelf, layer = layer };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyPose(transform);
            copy.transform.SetParent(parent, false);
            foreach (Component c in _components)
            {
                if (c is Transform || c._destroyed)
                {
                    continue;
                }

                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                copy._components.Add(cc);
                map[c] = cc;
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChildAt(i).gameObject.CloneInto(map, copy.transform);
            }

            return copy;
        }

        /// <summary>
        /// Wakes the behaviours of a cloned tree once all their fields are copied.
        /// </summary>
        internal void ActivateTree()
        {
            if (activeInHierarchy)
            {
                transform.NotifyActive(true);
            }
        }
    }
}
