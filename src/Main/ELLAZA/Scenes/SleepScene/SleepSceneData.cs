/*
 * Declares enums for the current sleep task, the step within each task, and four directions;
 * members take implicit values from 0.
 */
namespace Main.ELLAZA.Scenes.SleepScene
{
    public enum NowSleepItem
    {
        无,
        奶粉,
        哄睡,
        完成,
    }

    public enum MilkPowerStep
    {
        无,
        初始化,
        倒水,
        倒奶粉,
        旋奶盖,
        摇奶瓶,
        喂奶,
        完成,
    }

    public enum CoaxSleepStep
    {
        无,
        初始化,
        盖被子,
        小夜灯,
        完成,
    }

    public enum PantsTipUIDir
    {
        朝上,
        朝下,
        朝左,
        朝右,
    }
}
