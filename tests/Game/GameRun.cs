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

        /// <summary>
        /// The before action runs once the save folder is set, as a scene that hands a choice on
        /// to the next one would.
        /// </summary>
        public string Play(string scene, string commands, bool debugBuild = false, Action before = null)
        {
            Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", DataDir);
            Environment.SetEnvironmentVariable("PLAYER_DEBUG_BUILD", debugBuild ? "1" : null);
            try
            {
                before?.Invoke();
                return Player.Runner.Run(scene, commands);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PLAYER_DEBUG_BUILD", null);
            }
        }

        public static string Commands(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Game", "commands", name + ".txt"));

        /// <summary>
        /// Writes a save in the game's format: the day's scene order and mom line indexes and what is left of the
        /// dish and toy lists (FoodType and ToyType numbers).
        /// </summary>
        public void WriteSave(int sceneChangeIndex, int[] foods1, int[] foods2, int[] toys = null, int voiceIndex = 0)
        {
            string data = System.Text.Json.JsonSerializer.Serialize(new
            {
                IsFirstEnterMainScene = false,
                SceneChangeIndex = sceneChangeIndex,
                StartVoiceContentIndex = voiceIndex,
                StartELLAZACryIndex = 0,
                StaticFoodTypes1 = foods1,
                StaticFoodTypes2 = foods2,
                StaticToyTypes = toys ?? new int[0]
            });
            Directory.CreateDirectory(DataDir);
            File.WriteAllText(Path.Combine(DataDir, "datasave.json"), System.Text.Json.JsonSerializer.Serialize(new System.Collections.Generic.Dictionary<string, string> { { Main.ELLAZA.Scenes.Global.DATA_DESC, data } }));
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
