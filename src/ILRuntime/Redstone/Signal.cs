/*
 * Empty class with no members, data or behavior.
 */
namespace ILRuntime.Redstone
{
    public class Signal
    {
    }
}
