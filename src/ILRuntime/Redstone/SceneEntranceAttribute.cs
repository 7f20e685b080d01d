using System;

namespace ILRuntime.Redstone
{
    /// <summary>
    /// Names the engine scene whose loading creates the marked SScene.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class SceneEntranceAttribute : Attribute
    {
        public string Name { get; }

        public SceneEntranceAttribute(string name)
        {
            Name = name;
        }
    }
}
