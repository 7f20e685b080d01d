// Stand-in for the maker's Talmenix runtime library: build flags and debug logging.
using UnityEngine;

namespace Talmenix.Uno
{
    public class BasicEntry
    {
        public static BasicEntry Ins => LazyEasyAccess<BasicEntry>.Ins;

        public bool IsDebugBuild() => Debug.isDebugBuild;
    }

    public static class LazyEasyAccess<T> where T : new()
    {
        private static T _ins;

        public static T Ins => _ins ??= new T();
    }

    public static class WindowDebug
    {
        public static int Num { get; set; }
    }
}

namespace Talmenix.CodingTools
{
    /// <summary>
    /// Logs only in a debug build.
    /// </summary>
    public static class DebugBuild
    {
        public static void LogError(object message)
        {
            if (Debug.isDebugBuild)
            {
                Debug.LogError(message);
            }
        }
    }
}
