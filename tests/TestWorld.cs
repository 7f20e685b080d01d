/*
 * Load starts the engine loop and bridge, loads the scene named by T's SceneEntranceAttribute,
 * runs one frame, then returns the bridge's current scene. CaptureLog swaps the process-wide
 * Console.Out, so parallel tests would mix their captured output.
 */
using System;
using System.IO;
using System.Reflection;
using ILRuntime.Redstone;
using ILRuntime.Redstone.Bridging;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the engine loop and the framework's bridge as the player does, and loads scenes.
    /// </summary>
    public static class TestWorld
    {
        public static T Load<T>() where T : SScene
        {
            EngineLoop.Init();
            ILRSBridge.Start();
            // GetCustomAttribute returns null when T lacks the attribute, which makes .Name throw.
            SceneManager.LoadScene(typeof(T).GetCustomAttribute<SceneEntranceAttribute>().Name);
            EngineLoop.Frame();
            return (T)ILRSBridge.CurrentScene;
        }

        public static string CaptureLog(Action action)
        {
            TextWriter old = Console.Out;
            StringWriter writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                action();
            }
            finally
            {
                // Console.Out is restored even if the action throws; the exception then propagates
                // and the captured text is not returned.
                Console.SetOut(old);
            }

            return writer.ToString();
        }
    }
}
