/*
 * A scene type that adds nothing to SScene beyond an empty constructor.
 */
namespace ILRuntime.Redstone
{
    public class InfinityScene : SScene
    {
        public InfinityScene()
        {
        }
    }
}
