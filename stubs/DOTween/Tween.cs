// Stand-in for DOTween (DG.Tweening): tweens that the engine loop advances every frame through their ease curve.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each tween adds itself to TweenManager when built, and the manager, hooked to
    /// EngineLoop.OnFrame, advances every live tween by Time.deltaTime. An update first counts down
    /// the delay and carries any leftover into that frame. It then runs setup once, wraps the
    /// elapsed time per loop while firing OnStepComplete, and applies the eased progress, reversed
    /// on odd Yoyo legs. A tween is marked killed when it finishes, when its Unity target is
    /// destroyed or when its update throws, and killed tweens are removed at frame end. Unlike in
    /// DOTween, tweens always play at once and die on completion, with no pause or autoKill
    /// setting.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        InCubic,
        OutBack,
        InOutBack,
        OutBounce
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum RotateMode
    {
        Fast
    }

    public class Tween
    {
        internal object target;
        internal bool killed;
        internal bool relative;
        internal bool speedBased;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.Unset;
        internal AnimationCurve easeCurve;
        internal float overshoot = 1.70158f;
        internal Action onComplete;
        internal Action onUpdate;
        internal Action onStart;
        internal Action onStepComplete;
        internal Action<int> onWaypointChange;

        /// <summary>
        /// Reads the start value when the tween starts and gives back what applies a progress and
        /// how far the value goes (for speed-based tweens).
        /// </summary>
        internal Func<Tween, (Action<float> apply, float distance)> setup;

        private Action<float> _apply;
        private bool _started;
        private float _elapsed;
        private int _completedLoops;

        internal Tween(object target, float duration, Func<Tween, (Action<float>, float)> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
            TweenManager.Add(this);
        }

        /// <summary>
        /// This stub has no pause, so this reports true until the tween is killed or finishes; in
        /// DOTween, pausing also makes it false.
        /// </summary>
        public bool IsPlaying() => !killed;

        public int CompletedLoops() => _completedLoops;

        public void Kill(bool complete = false)
        {
            if (complete)
            {
                Complete();
            }

            killed = true;
        }

        public void Complete()
        {
            if (killed || loops < 0)
            {
                return;
            }

            Start();
            _apply?.Invoke(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f);
            killed = true;
            onUpdate?.Invoke();
            onComplete?.Invoke();
        }

        private void Start()
        {
            if (_started)
            {
                return;
            }

            _started = true;
            onStart?.Invoke();
            (Action<float> apply, float distance) = setup(this);
            _apply = apply;
            if (speedBased)
            {
                duration = duration <= 0f ? 0f : distance / duration;
            }
        }

        internal void Update(float deltaTime)
        {
            if (killed)
            {
                return;
            }

            if (target is UnityEngine.Object o && !o)
            {
                killed = true;
                return;
            }

            if (delay > 0f)
            {
                delay -= deltaTime;
                if (delay > 0f)
                {
                    return;
                }

                deltaTime = -delay;
            }

            Start();
            _elapsed += deltaTime;
            bool finished = false;
            while (_elapsed >= duration)
            {
                _completedLoops++;
                onStepComplete?.Invoke();
                if (loops >= 0 && _completedLoops >= loops)
                {
                    finished = true;
                    break;
                }

                _elapsed -= duration;
                if (duration <= 0f)
                {
                    break;
                }
            }

            float t = finished ? 1f : duration <= 0f ? 1f : _elapsed / duration;
            bool backwards = loopType == LoopType.Yoyo && (finished ? (_completedLoops - 1) % 2 == 1 : _completedLoops % 2 == 1);
            float eased = easeCurve != null ? easeCurve.Evaluate(t) : Easing.Evaluate(ease, t, overshoot);
            _apply(backwards ? 1f - eased : eased);
            onUpdate?.Invoke();
            if (finished)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<Tween, (Action<float>, float)> setup) : base(target, duration, setup)
        {
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener SetEase(Ease ease, float overshoot)
        {
            this.ease = ease;
            this.overshoot = overshoot;
            return this;
        }

        public Tweener SetEase(AnimationCurve curve)
        {
            easeCurve = curve;
            return this;
        }

        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        public Tweener SetSpeedBased(bool isSpeedBased = true)
        {
            speedBased = isSpeedBased;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener SetRelative(bool isRelative = true)
        {
            relative = isRelative;
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        public Tweener OnUpdate(Action action)
        {
            onUpdate = action;
            return this;
        }

        public Tweener OnStart(Action action)
        {
            onStart = action;
            return this;
        }

        public Tweener OnStepComplete(Action action)
        {
            onStepComplete = action;
            return this;
        }

        public Tweener OnWaypointChange(Action<int> action)
        {
            onWaypointChange = action;
            return this;
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.OnFrame += Update;
            Application.quitting += () => _tweens.Clear();
        }

        internal static void Add(Tween t) => _tweens.Add(t);

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.killed && Equals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }

            return n;
        }

        internal static int Complete(object target)
        {
            int n = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.killed && t.loops >= 0 && Equals(t.target, target))
                {
                    t.Complete();
                    n++;
                }
            }

            return n;
        }

        private static void Update()
        {
            foreach (Tween t in _tweens.ToArray())
            {
                try
                {
                    t.Update(Time.deltaTime);
                }
                catch (Exception e)
                {
                    t.killed = true;
                    UnityEngine.Debug.LogException(e);
                }
            }

            _tweens.RemoveAll(t => t.killed);
        }
    }

    /// <summary>
    /// The standard (Penner) ease formulas; Unset is DOTween's default, OutQuad.
    /// </summary>
    internal static class Easing
    {
        public static float Evaluate(Ease ease, float t, float s)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutBack:
                    return 1f + (s + 1f) * Mathf.Pow(t - 1f, 3f) + s * Mathf.Pow(t - 1f, 2f);
                case Ease.InOutBack:
                    float s2 = s * 1.525f;
                    return t < 0.5f
                        ? Mathf.Pow(2f * t, 2f) * ((s2 + 1f) * 2f * t - s2) / 2f
                        : (Mathf.Pow(2f * t - 2f, 2f) * ((s2 + 1f) * (t * 2f - 2f) + s2) + 2f) / 2f;
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }

            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }

            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }

            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
