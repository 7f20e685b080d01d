using System.Collections.Generic;
using UnityEngine;

namespace ILRuntime.Redstone
{
    /// <summary>
    /// The loaded scene's objects by ID. An ID is looked up by object name the first time and kept,
    /// so an object deactivated later stays reachable; emptied on each scene change.
    /// </summary>
    public static class ILRSObjectRegistry
    {
        private static readonly Dictionary<string, GameObject> _byId = new Dictionary<string, GameObject>();

        public static GameObject GetByID(string id)
        {
            if (!_byId.TryGetValue(id, out GameObject go) || !go)
            {
                go = GameObject.Find(id);
                _byId[id] = go;
            }

            return go;
        }

        /// <summary>
        /// The child under parent found by following the names as a path.
        /// </summary>
        public static GameObject GetByName(GameObject parent, string[] names)
        {
            Transform found = parent.transform.Find(string.Join("/", names));
            return found ? found.gameObject : null;
        }

        internal static void Clear()
        {
            _byId.Clear();
        }
    }
}
