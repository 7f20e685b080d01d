// Stand-in for the Unity player: what Unity does at start-up and at quit, and the commands that stand in for a person's input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ILRuntime.Redstone.Bridging;
using Talmenix.CodingTools;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Run sends Console output to the given writer, starts the engine loop and bridge, loads the
    /// scene and steps one frame. It then runs each input line, with any text after '#' dropped,
    /// and echoes it after '&gt; '. Tap, drag and show find their object by slash path, or by bare
    /// name at any depth with an active match first, and print 'no object' when there is none. A
    /// bad number, point count or missing word prints 'bad command'. Pointer commands press, step
    /// frames (FramesPerMove per drag point) and release, while load steps up to 300 frames until
    /// the scene is active. At end of input the loop quits, and the console writer is always
    /// restored.
    /// </summary>
    public static class Runner
    {
        public const string FirstScene = "主场景";

        private const int FramesPerMove = 5;

        /// <summary>
        /// Starts the game in the scene, runs each command line (# starts a comment), then quits as
        /// Unity does. Everything logged goes to the output.
        /// </summary>
        public static void Run(string scene, TextReader input, TextWriter output)
        {
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                EngineLoop.Init();
                ILRSBridge.Start();
                SceneManager.LoadScene(scene);
                EngineLoop.Frame();
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    string command = line.Split('#')[0].Trim();
                    if (command.Length == 0)
                    {
                        continue;
                    }

                    output.WriteLine("> " + command);
                    string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if ((words[0] == "tap" || words[0] == "drag" || words[0] == "show") && words.Length > 1 && Find(words[1]) == null)
                    {
                        output.WriteLine("no object " + words[1]);
                        continue;
                    }

                    try
                    {
                        Execute(words, output);
                    }
                    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                    {
                        output.WriteLine("bad command: " + command);
                    }
                }

                EngineLoop.Quit();
            }
            finally
            {
                output.Flush();
                Console.SetOut(console);
            }
        }

        public static string Run(string scene, string commands)
        {
            StringWriter output = new StringWriter();
            Run(scene, new StringReader(commands), output);
            return output.ToString();
        }

        private static void Execute(string[] words, TextWriter output)
        {
            switch (words[0])
            {
                case "wait":
                    EngineLoop.Run(Number(words[1]));
                    break;
                case "tap":
                    Tap(Find(words[1]), words.Length > 2 ? Number(words[2]) : 0f);
                    break;
                case "drag":
                    Drag(Find(words[1]), Points(words.Skip(2).ToArray(), 3).Select(p => (Vector2)Camera.main.WorldToScreenPoint(new Vector3(p[0], p[1], p[2]))).ToList());
                    break;
                case "swipe":
                    List<Vector2> points = Points(words.Skip(1).ToArray(), 2).Select(p => new Vector2(p[0], p[1])).ToList();
                    EventSystem.PointerDown(null, points[0]);
                    Drag(null, points.Skip(1).ToList());
                    break;
                case "show":
                    output.WriteLine(Show(Find(words[1])));
                    break;
                case "load":
                    LoadSceneManager.LoadScene(words[1]);
                    for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != words[1]; i++)
                    {
                        EngineLoop.Frame();
                    }

                    break;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }

        /// <summary>
        /// The object at the path from a root, or of that name anywhere when the name has no
        /// path, an active one first; null when there is none (nothing is made for it).
        /// </summary>
        private static GameObject Find(string name)
        {
            string[] path = name.Split('/');
            List<Transform> found = new List<Transform>();
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Collect(root.transform, path, 0, path.Length == 1, found);
            }

            Transform best = found.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
            return best ? best.gameObject : null;
        }

        private static void Collect(Transform t, string[] path, int depth, bool anywhere, List<Transform> found)
        {
            bool match = t.name == path[depth];
            if (match && depth == path.Length - 1)
            {
                found.Add(t);
            }

            foreach (Transform child in t)
            {
                if (match && depth < path.Length - 1)
                {
                    Collect(child, path, depth + 1, false, found);
                }

                if (anywhere)
                {
                    Collect(child, path, 0, true, found);
                }
            }
        }

        private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        private static List<float[]> Points(string[] words, int size)
        {
            if (words.Length == 0 || words.Length % size != 0)
            {
                throw new ArgumentException("points");
            }

            return words.Select(Number).Chunk(size).ToList();
        }

        private static Vector2 ScreenOf(GameObject target) => Camera.main.WorldToScreenPoint(target.transform.position);

        private static void Tap(GameObject target, float hold)
        {
            EventSystem.PointerDown(target, ScreenOf(target));
            EngineLoop.Frame();
            if (hold > 0f)
            {
                EngineLoop.Run(hold);
            }

            EventSystem.PointerUp();
            EngineLoop.Frame();
        }

        /// <summary>
        /// Presses the target (when there is one), moves the pointer through the points over some
        /// frames each, and releases.
        /// </summary>
        private static void Drag(GameObject target, List<Vector2> points)
        {
            Vector2 from = target != null ? ScreenOf(target) : (Vector2)Input.mousePosition;
            if (target != null)
            {
                EventSystem.PointerDown(target, from);
            }

            EngineLoop.Frame();
            foreach (Vector2 to in points)
            {
                for (int i = 1; i <= FramesPerMove; i++)
                {
                    EventSystem.PointerMove(Vector2.Lerp(from, to, (float)i / FramesPerMove));
                    EngineLoop.Frame();
                }

                from = to;
            }

            EventSystem.PointerUp();
            EngineLoop.Frame();
        }

        private static string Show(GameObject go)
        {
            Transform t = go.transform;
            List<string> parts = new List<string>
            {
                "[show] " + go.name,
                "active=" + go.activeInHierarchy,
                "position=" + t.position,
                "scale=" + t.localScale
            };
            string text = go.GetComponents<Text>().Select(x => x.text).Concat(go.GetComponents<TMP_Text>().Select(x => x.text)).FirstOrDefault();
            if (text != null)
            {
                parts.Add("text=\"" + text + "\"");
            }

            Graphic graphic = go.GetComponents<Graphic>().FirstOrDefault();
            if (graphic != null)
            {
                parts.Add("color=" + graphic.color);
            }

            Image image = go.GetComponents<Image>().FirstOrDefault();
            if (image != null)
            {
                parts.Add("sprite=" + (image.sprite ? image.sprite.name : "none"));
            }

            Animator animator = go.GetComponents<Animator>().FirstOrDefault();
            if (animator != null)
            {
                parts.Add("animator=" + animator.state + " {" + string.Join(", ", animator.Parameters.Select(p => p.Key + "=" + p.Value)) + "}");
            }

            SkinnedMeshRenderer skin = go.GetComponents<SkinnedMeshRenderer>().FirstOrDefault();
            if (skin != null)
            {
                parts.Add("blendshapes={" + string.Join(", ", skin.BlendShapeWeights.Select(w => w.Key + "=" + w.Value.ToString("0.##", CultureInfo.InvariantCulture))) + "}");
            }

            return string.Join(" ", parts);
        }
    }
}
