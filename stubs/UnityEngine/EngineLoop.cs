// Stand-in for the Unity engine: the player loop that runs frames with a fixed step, coroutines and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float Step = 1f / 30f;

        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _routines = new List<Coroutine>();
        private static readonly List<(float at, Action action)> _delayed = new List<(float, Action)>();
        private static readonly FrameContext _context = new FrameContext();

        /// <summary>
        /// Runs once a frame after the behaviours' Update (tweens, triggers).
        /// </summary>
        public static event Action OnFrame;

        /// <summary>
        /// Makes the calling thread the loop's thread, as Unity's main thread is.
        /// </summary>
        public static void Init()
        {
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / Step - 1e-4));
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            Time.Advance(Step);
            SceneManager.ApplyPending();
            _context.Pump();
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb && !mb._started && mb.isActiveAndEnabled)
                {
                    mb._started = true;
                    mb.Send("Start");
                }
            }

            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb && mb._started && mb.isActiveAndEnabled)
                {
                    mb.Send("Update");
                }
            }

            foreach (Coroutine c in _routines.ToArray())
            {
                c.Step();
            }

            _routines.RemoveAll(c => c.done);
            foreach ((float at, Action action) d in _delayed.ToArray())
            {
                if (d.at <= Time.time)
                {
                    _delayed.Remove(d);
                    try
                    {
                        d.action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            Physics.UpdateTriggers();
            Animator.UpdateAll();
            OnFrame?.Invoke();
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb && mb._started && mb.isActiveAndEnabled)
                {
                    mb.Send("LateUpdate");
                }
            }

            _behaviours.RemoveAll(mb => !mb);
            _context.Pump();
        }

        /// <summary>
        /// Runs the quit callbacks, then destroys every object, as the player does when it exits.
        /// </summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in _behaviours.ToArray())
            {
                if (mb)
                {
                    mb.Send("OnApplicationQuit");
                }
            }

            Application.RaiseQuitting();
            foreach (GameObject go in SceneManager.AllObjects())
            {
                if (go && go.transform.parent == null)
                {
                    Object.Destroy(go);
                }
            }

            _delayed.Clear();
        }

        internal static void Register(MonoBehaviour mb) => _behaviours.Add(mb);

        internal static void Delay(float seconds, Action action) => _delayed.Add((Time.time + seconds, action));

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            _routines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c != null)
            {
                c.done = true;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in _routines)
            {
                if (c.owner == owner)
                {
                    c.done = true;
                }
            }
        }

        private sealed class FrameContext : SynchronizationContext
        {
            private readonly Queue<(SendOrPostCallback, object)> _queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (_queue)
                {
                    _queue.Enqueue((d, state));
                }
            }

            public override void Send(SendOrPostCallback d, object state) => d(state);

            public void Pump()
            {
                while (true)
                {
                    (SendOrPostCallback d, object state) item;
                    lock (_queue)
                    {
                        if (_queue.Count == 0)
                        {
                            return;
                        }

                        item = _queue.Dequeue();
                    }

                    try
                    {
                        item.d(item.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Advance(float step)
        {
            deltaTime = step;
            time += step;
            frameCount++;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// A running coroutine: a stack of nested enumerators and what the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private float _waitUntil;
        private Coroutine _waitFor;
        private AsyncOperation _waitOp;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            _stack.Push(routine);
            _waitUntil = float.MinValue;
        }

        internal void Step()
        {
            if (done)
            {
                return;
            }

            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                done = true;
                return;
            }

            if (Time.time < _waitUntil - 1e-4f || (_waitFor != null && !_waitFor.done) || (_waitOp != null && !_waitOp.isDone))
            {
                return;
            }

            _waitFor = null;
            _waitOp = null;
            while (_stack.Count > 0)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }

                if (done)
                {
                    return;
                }

                if (!more)
                {
                    _stack.Pop();
                    continue;
                }

                switch (top.Current)
                {
                    case WaitForSeconds w:
                        _waitUntil = Time.time + w.seconds;
                        return;
                    case Coroutine c:
                        _waitFor = c;
                        return;
                    case AsyncOperation op:
                        _waitOp = op;
                        return;
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    default:
                        return;
                }
            }

            done = true;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("PLAYER_DEBUG_BUILD") == "1";

        private static void Print(string prefix, object message)
        {
            string text = (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " ");
            Console.Out.WriteLine(prefix + text);
        }

        public static void Log(object message) => Print("", message);

        public static void LogError(object message) => Print("[error] ", message);

        public static void LogException(Exception e) => Print("[exception] ", e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
    }

    public static class Application
    {
        public static event Action quitting;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYER_DATA_DIR");
                return string.IsNullOrEmpty(dir) ? System.IO.Path.Combine(Environment.CurrentDirectory, "playerdata") : dir;
            }
        }

        internal static void RaiseQuitting() => quitting?.Invoke();
    }
}
