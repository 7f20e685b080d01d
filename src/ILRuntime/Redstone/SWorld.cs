using TinyIoC;

namespace ILRuntime.Redstone
{
    /// <summary>
    /// Root container and root time of every scene; made once at start-up.
    /// </summary>
    public static class SWorld
    {
        public static TinyIoCContainer RootIOC { get; private set; }
        public static ILRSTime RootTime { get; private set; }

        public static void Init()
        {
            if (RootTime != null)
            {
                return;
            }

            RootIOC = new TinyIoCContainer();
            RootTime = new ILRSTime();
        }
    }
}
