// Stand-in for the maker's Talmenix runtime library: singletons and helpers that run code on the engine's frames and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Talmenix.CodingTools
{
    /// <summary>
    /// One instance kept across scenes, made on first use.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _ins;

        public static T Ins
        {
            get
            {
                if (!_ins)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _ins = go.AddComponent<T>();
                }

                return _ins;
            }
        }
    }

    public class MyCoroutine : MonoSingleton<MyCoroutine>
    {
    }

    public static class MonoBehaviourExtension
    {
        public static Coroutine InvokeWaitForSeconds(this MonoBehaviour mb, Action action, float seconds)
        {
            return mb.StartCoroutine(WaitThen(action, seconds));
        }

        /// <summary>
        /// Calls the action every interval, the first time after one interval, until stopped.
        /// </summary>
        public static Coroutine InvokeRepeatingWaitForSeconds(this MonoBehaviour mb, Action action, float seconds)
        {
            return mb.StartCoroutine(Repeat(action, seconds));
        }

        private static IEnumerator WaitThen(Action action, float seconds)
        {
            yield return Yielders.GetWaitForSeconds(seconds);
            action?.Invoke();
        }

        private static IEnumerator Repeat(Action action, float seconds)
        {
            while (true)
            {
                yield return Yielders.GetWaitForSeconds(seconds);
                action?.Invoke();
            }
        }
    }

    public static class Yielders
    {
        private static readonly Dictionary<float, WaitForSeconds> _waits = new Dictionary<float, WaitForSeconds>();

        public static WaitForSeconds GetWaitForSeconds(float seconds)
        {
            if (!_waits.TryGetValue(seconds, out WaitForSeconds wait))
            {
                wait = new WaitForSeconds(seconds);
                _waits[seconds] = wait;
            }

            return wait;
        }
    }

    /// <summary>
    /// Calls the registered actions every frame with the frame's time.
    /// </summary>
    public class UpdateActionManager : MonoSingleton<UpdateActionManager>
    {
        private readonly List<Action<float>> _actions = new List<Action<float>>();

        public void Add(Action<float> action) => _actions.Add(action);

        private void Update()
        {
            foreach (Action<float> action in _actions.ToArray())
            {
                action(Time.deltaTime);
            }
        }
    }
}
