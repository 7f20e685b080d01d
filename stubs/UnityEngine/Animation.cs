// Stand-in for the Unity engine: Animator keeps its state and parameters; AnimationCurve evaluates its keys.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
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
        /// play or hang events on; enabling the animator enters it.
        /// </summary>
        internal string defaultState;

        public new bool enabled
        {
            get => base.enabled;
            set
            {
                base.enabled = value;
                if (value && defaultState != null)
                {
                    state = defaultState;
                }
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

        public float speed { get; set; } = 1f;

        public void Play(string stateName) => state = stateName;

        public void Play(string stateName, int layer) => state = stateName;

        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;

        public void CrossFade(string stateName, float duration) => state = stateName;

        public void CrossFade(string stateName, float duration, int layer) => state = stateName;

        public void CrossFade(string stateName, float duration, int layer, float normalizedTime) => state = stateName;

        public void SetBool(string name, bool value) => _parameters[name] = value;

        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && (bool)v;

        public void SetInteger(string name, int value) => _parameters[name] = value;

        public void SetFloat(string name, float value) => _parameters[name] = value;

        public void SetTrigger(string name) => _parameters[name] = true;

        /// <summary>
        /// States apply at once here, so there is nothing left to evaluate.
        /// </summary>
        public void Update(float deltaTime)
        {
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

        public float normalizedTime => 1f;
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// Evaluates linearly between its keys; a curve with no keys is the line from (0,0) to (1,1).
    /// </summary>
    public class AnimationCurve : Asset
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return time;
            }

            if (time <= keys[0].time)
            {
                return keys[0].value;
            }

            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1];
                    Keyframe b = keys[i];
                    return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
                }
            }

            return keys[keys.Length - 1].value;
        }
    }
}
