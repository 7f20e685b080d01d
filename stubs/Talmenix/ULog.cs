// Stand-in for the maker's Talmenix runtime library: ULog prints through the engine's Debug.
namespace Talmenix
{
    public static class ULog
    {
        public static void Error(object message) => UnityEngine.Debug.LogError(message);
    }
}
