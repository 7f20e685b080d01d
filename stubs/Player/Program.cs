// Stand-in for the Unity player: starts the engine loop and the game, then runs the commands read from standard input.
using System;

namespace Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Runner.Run(args.Length > 0 ? args[0] : Runner.FirstScene, Console.In, Console.Out);
            return 0;
        }
    }
}
