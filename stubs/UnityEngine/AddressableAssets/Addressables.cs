// Stand-in for the Unity engine's Addressables package: scenes load through the SceneManager stand-in.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>
        /// The scene is ready the next frame; without activateOnLoad it replaces the loaded scene
        /// only when its ActivateAsync is called.
        /// </summary>
        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true)
        {
            AsyncOperationHandle<SceneInstance> handle = new AsyncOperationHandle<SceneInstance>(new SceneInstance(key.ToString()));
            EngineLoop.Delay(0f, () =>
            {
                if (activateOnLoad)
                {
                    handle.Result.ActivateAsync();
                }

                handle.Finish();
            });
            return handle;
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        private readonly string _name;

        internal SceneInstance(string name)
        {
            _name = name;
        }

        public AsyncOperation ActivateAsync() => SceneManager.LoadSceneAsync(_name);
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public class AsyncOperationHandle<T>
    {
        internal AsyncOperationHandle(T result)
        {
            Result = result;
        }

        public T Result { get; }

        public event Action<AsyncOperationHandle<T>> Completed;

        internal void Finish() => Completed?.Invoke(this);
    }
}
