// Stand-in for the maker's Talmenix runtime library: scene loading through a loading scene, with progress reports.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Talmenix.CodingTools
{
    /// <summary>
    /// Loads the loading scene, reports progress 0..1 to the OnProgress listeners over some
    /// frames, then loads the target scene.
    /// </summary>
    public class LoadSceneManager : MonoSingleton<LoadSceneManager>
    {
        private const int ProgressFrames = 10;

        private static Action<float> _progress;

        public static void OnProgress(Action<float> listener) => _progress += listener;

        public static void LoadScene(string sceneName, string loadName = "Loading", bool sceneIsAssetBundle = true, bool loadingIsAssetBundle = true)
        {
            Ins.StartCoroutine(Load(sceneName, loadName));
        }

        private static IEnumerator Load(string sceneName, string loadName)
        {
            if (!string.IsNullOrEmpty(loadName))
            {
                yield return SceneManager.LoadSceneAsync(loadName);
            }

            for (int i = 1; i <= ProgressFrames; i++)
            {
                yield return null;
                _progress?.Invoke((float)i / ProgressFrames);
            }

            _progress = null;
            yield return SceneManager.LoadSceneAsync(sceneName);
        }
    }
}

namespace Talmenix.Uno.Lib
{
    /// <summary>
    /// The screen transition between scenes; nothing is drawn here.
    /// </summary>
    public static class SceneTrans
    {
        public static void Expand(bool expand, float duration)
        {
        }
    }
}
