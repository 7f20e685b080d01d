// Stand-in for the Unity engine: Animator keeps its state and parameters and follows the game's controller transitions; a blank AnimationCurve is the identity line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        /// <summary>
        /// No clip asset exists, so every state lasts this long.
        /// </summary>
        internal const float ClipLength = 1f;

        private static readonly List<Animator> _animators = new List<Animator>();
        private static List<Transition> _transitions;

        private readonly SortedDictionary<string, object> _parameters = new SortedDictionary<string, object>();

        public IEnumerable<KeyValuePair<string, object>> Parameters => _parameters;

        private string _state = "";

        /// <summary>
        /// Counts the entries into a state, and when the last one began, for animation events.
        /// </summary>
        internal int entries;
        internal float enteredAt;

        /// <summary>
        /// No controller asset exists, so the default state is the first state that the scripts
        /// play or hang events on; enabling the animator or activating its object enters it.
        /// </summary>
        internal string defaultState;

        public new bool enabled
        {
            get => base.enabled;
            set
            {
                base.enabled = value;
                if (value)
                {
                    Restart();
                }
            }
        }

        internal void Restart()
        {
            if (defaultState != null)
            {
                state = defaultState;
            }
        }

        public string state
        {
            get => _state;
            private set
            {
                defaultState ??= value;
                _state = value;
                entries++;
                enteredAt = Time.time;
            }
        }

        public void Play(string stateName) => state = stateName;

        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;

        public void CrossFade(string stateName, float duration) => state = stateName;

        public void SetBool(string name, bool value) => _parameters[name] = value;

        public void SetInteger(string name, int value) => _parameters[name] = value;

        public Animator()
        {
            _animators.Add(this);
        }

        /// <summary>
        /// States apply at once here, so there is nothing left to evaluate.
        /// </summary>
        public void Update(float deltaTime)
        {
        }

        /// <summary>
        /// Run once a frame by the engine loop: each animator takes the first controller
        /// transition out of its state whose conditions hold (an exit transition once the state's
        /// clip has played).
        /// </summary>
        internal static void UpdateAll()
        {
            _transitions ??= Transition.Load(Path.Combine(AppContext.BaseDirectory, "AnimatorControllers.json"));
            _animators.RemoveAll(a => a._destroyed);
            foreach (Animator a in _animators.ToArray())
            {
                if (!a.isActiveAndEnabled)
                {
                    continue;
                }

                Transition t = _transitions.FirstOrDefault(t => t.Leads(a));
                if (t != null)
                {
                    a.state = t.to;
                }
            }
        }

        /// <summary>
        /// A transition of the game's animator controllers, read from AnimatorControllers.json: from
        /// one of the states ("*" for any) to a state when the parameters have the given values.
        /// </summary>
        private sealed class Transition
        {
            public string[] from;
            public string to;
            public bool exit;
            public Dictionary<string, JsonElement> when;

            public static List<Transition> Load(string file)
            {
                if (!File.Exists(file))
                {
                    return new List<Transition>();
                }

                return JsonSerializer.Deserialize<List<Transition>>(File.ReadAllText(file), new JsonSerializerOptions { IncludeFields = true });
            }

            public bool Leads(Animator a)
            {
                if (to == a.state || !(from.Contains(a.state) || from.Contains("*")))
                {
                    return false;
                }

                if (exit && Time.time - a.enteredAt < ClipLength - 1e-4f)
                {
                    return false;
                }

                return when.All(c => a._parameters.TryGetValue(c.Key, out object v) && Matches(v, c.Value));
            }

            private static bool Matches(object value, JsonElement expected)
            {
                switch (value)
                {
                    case bool b:
                        return expected.ValueKind == (b ? JsonValueKind.True : JsonValueKind.False);
                    case int i:
                        return expected.ValueKind == JsonValueKind.Number && expected.GetDouble() == i;
                    case float f:
                        return expected.ValueKind == JsonValueKind.Number && Math.Abs(expected.GetDouble() - f) < 1e-4;
                    default:
                        return false;
                }
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;

        internal AnimatorStateInfo(string name)
        {
            _name = name;
        }

        public bool IsName(string name) => _name == name;
    }

    /// <summary>
    /// No curve asset exists, so a curve is the line from (0,0) to (1,1).
    /// </summary>
    public class AnimationCurve : Asset
    {
        public float Evaluate(float time) => time;
    }
}
