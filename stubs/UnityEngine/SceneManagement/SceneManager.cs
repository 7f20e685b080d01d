// Stand-in for the Unity engine: scene loading; a loaded scene starts empty, as no scene asset exists.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        /// <summary>
        /// The root objects, those kept across loads included.
        /// </summary>
        public GameObject[] GetRootGameObjects() => System.Array.FindAll(SceneManager.AllObjects(), go => go.transform.parent == null);
    }

    public static class SceneManager
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static Scene _active = new Scene("");
        private static readonly Queue<(string name, AsyncOperation op)> _pending = new Queue<(string, AsyncOperation)>();

        public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _active;

        /// <summary>
        /// Loads at the start of the next frame, as Unity does.
        /// </summary>
        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Every name is queued and applied on the next ApplyPending. Unity instead logs an
            // error and loads nothing for a scene missing from the build settings.
            AsyncOperation op = new AsyncOperation();
            _pending.Enqueue((sceneName, op));
            return op;
        }

        internal static void ApplyPending()
        {
            while (_pending.Count > 0)
            {
                (string name, AsyncOperation op) = _pending.Dequeue();
                foreach (GameObject go in _objects.ToArray())
                {
                    if (go && go.transform.parent == null && !go._keepOnLoad)
                    {
                        Object.Destroy(go);
                    }
                }

                _active = new Scene(name);
                try
                {
                    sceneLoaded?.Invoke(_active, LoadSceneMode.Single);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }

                op.Finish();
            }
        }

        internal static void Track(GameObject go) => _objects.Add(go);

        internal static void Untrack(GameObject go) => _objects.Remove(go);

        internal static GameObject[] AllObjects() => _objects.ToArray();
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Only isDone is kept. Unity's AsyncOperation also has progress, allowSceneActivation and a
    /// completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }

        internal void Finish()
        {
            isDone = true;
        }
    }
}
