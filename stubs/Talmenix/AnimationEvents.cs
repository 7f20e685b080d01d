// Stand-in for the maker's Talmenix runtime library: events at the start, at a time into, or at the end of an animator state.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Talmenix.CodingTools
{
    public class AnimationEvents : MonoBehaviour
    {
        private class Entry
        {
            public string state;
            public float time;
            public Action action;
            public bool once;
            public int firedEntry;
        }

        private readonly List<Entry> _entries = new List<Entry>();
        private Animator _animator;

        internal void Add(Animator animator, string state, float time, Action action, bool once)
        {
            _animator = animator;
            animator.defaultState ??= state;
            _entries.Add(new Entry { state = state, time = time, action = action, once = once, firedEntry = animator.state == state ? animator.entries : 0 });
        }

        private void Update()
        {
            if (!_animator)
            {
                return;
            }

            float elapsed = Time.time - _animator.enteredAt;
            foreach (Entry e in _entries.ToArray())
            {
                if (e.state == _animator.state && e.firedEntry != _animator.entries && elapsed >= e.time - 1e-4f)
                {
                    e.firedEntry = _animator.entries;
                    if (e.once)
                    {
                        _entries.Remove(e);
                    }

                    e.action();
                }
            }
        }
    }

    public static class AnimationEventExtension
    {
        private static void Add(Animator animator, string state, float time, Action action, bool once)
        {
            AnimationEvents events = animator.GetComponent<AnimationEvents>() ?? animator.gameObject.AddComponent<AnimationEvents>();
            events.Add(animator, state, time, action, once);
        }

        public static void AddAnimationStartEvent(this Animator animator, string state, Action action) => Add(animator, state, 0f, action, false);

        public static void AddAnimationStartEvent(this Animator animator, string state, Action<string> action, string param, int layer = -1, bool once = false)
            => Add(animator, state, 0f, () => action(param), once);

        public static void AddAnimationEndEvent(this Animator animator, string state, Action<string> action, string param)
            => Add(animator, state, Animator.ClipLength, () => action(param), false);

        public static void AddAnimationEvent(this Animator animator, string state, float time, Action action) => Add(animator, state, time, action, false);

        public static void AddAnimationEvent(this Animator animator, string state, float time, Action<string> action, string param)
            => Add(animator, state, time, () => action(param), false);
    }
}
