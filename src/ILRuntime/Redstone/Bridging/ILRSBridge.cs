using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ILRuntime.Redstone.Bridging
{
    /// <summary>
    /// Unity side of the framework: creates the [SceneEntrance] scene of every loaded engine scene,
    /// ticks the root time each frame and empties the exit bin when the application quits.
    /// </summary>
    public static class ILRSBridge
    {
        private static bool _started;
        private static GameObject _driver;

        public static object CurrentScene { get; private set; }

        /// <summary>
        /// Called by the Unity side at start-up; the frame driver is made again if the player
        /// destroyed it on quitting.
        /// </summary>
        public static void Start()
        {
            if (!_driver)
            {
                _driver = new GameObject("[ILRSDriver]");
                _driver.AddComponent<ILRSDriver>();
                UnityEngine.Object.DontDestroyOnLoad(_driver);
            }

            if (_started)
            {
                return;
            }

            _started = true;
            SWorld.Init();
            SceneManager.sceneLoaded += OnSceneLoaded;
            Application.quitting += ExitBin.Dump;
        }

        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            (CurrentScene as SScene)?.Dispose();
            CurrentScene = null;
            ILRSObjectRegistry.Clear();
            Type entrance = FindEntrance(scene.name);
            if (entrance == null)
            {
                return;
            }

            SScene s = (SScene)Activator.CreateInstance(entrance);
            CurrentScene = s;
            s.Assemble();
        }

        private static Type FindEntrance(string sceneName)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(LoadableTypes)
                .FirstOrDefault(t => typeof(SScene).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttribute<SceneEntranceAttribute>()?.Name == sceneName);
        }

        private static Type[] LoadableTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }

        private class ILRSDriver : MonoBehaviour
        {
            private void Update()
            {
                SWorld.RootTime.Tick(UnityEngine.Time.deltaTime);
            }
        }
    }
}
