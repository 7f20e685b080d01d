using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests.Game
{
    /// <summary>
    /// Runs the Player's commands in-process over a save folder of the test's own.
    /// </summary>
    public sealed class GameRun
    {
        public GameRun()
        {
            DataDir = Path.Combine(Path.GetTempPath(), "carebaby-" + Guid.NewGuid().ToString("N"));
        }

        public string DataDir { get; }

        public string Play(string scene, string commands, bool debugBuild = false)
        {
            Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", DataDir);
            Environment.SetEnvironmentVariable("PLAYER_DEBUG_BUILD", debugBuild ? "1" : null);
            try
            {
                return Player.Runner.Run(scene, commands);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PLAYER_DEBUG_BUILD", null);
            }
        }

        /// <summary>
        /// Asserts that the lines appear in the output in this order.
        /// </summary>
        public static void InOrder(string output, params string[] lines)
        {
            int at = 0;
            foreach (string line in lines)
            {
                int found = output.IndexOf(line, at, StringComparison.Ordinal);
                Assert.True(found >= 0, "missing after position " + at + ": " + line + "\n" + output);
                at = found + line.Length;
            }
        }

        public static int Count(string output, string line) => Regex.Matches(output, Regex.Escape(line)).Count;

        public static string After(string output, string line) => output.Substring(output.IndexOf(line, StringComparison.Ordinal) + line.Length);
    }
}
