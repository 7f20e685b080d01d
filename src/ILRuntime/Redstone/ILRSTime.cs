/*
 * Runs a tree of frame-driven timers. Each ILRSTime keeps an ordered list of handlers: timeouts,
 * intervals, frame loops and ChildTime entries that wrap child times. Tick passes the frame time
 * to each handler in turn, so ticking one time also ticks every descendant. Handlers end
 * themselves or are ended through Remove, and owner-bound handlers are dropped once their SObject
 * or SObjectInternal owner is destroyed. Disposing a time ends all its handlers, which also
 * disposes its child times. Callers only get back an opaque ITimeHandler, which they can pass back
 * to Remove on the same time.
 */
using System;
using System.Collections.Generic;
using ILRuntime.Redstone.TimeSystem;

namespace ILRuntime.Redstone
{
    /// <summary>
    /// Time source of a scene, area or entity: runs timeouts, intervals, frame loops and child
    /// times on the frame time that its parent hands on.
    /// </summary>
    public class ILRSTime : SObjectInternal
    {
        /// <summary>
        /// Handlers tick in the order they were added; child times sit in this same list as
        /// ChildTime entries, so a child ticks at its position among its parent's handlers.
        /// </summary>
        private readonly List<ILRSTimeHandlerBase> _handlers = new List<ILRSTimeHandlerBase>();

        /// <summary>
        /// The time of the last frame that this time was ticked with.
        /// </summary>
        public float DeltaTime { get; private set; }

        /// <summary>
        /// A child time that this time ticks; it ends with its owner.
        /// </summary>
        public ILRSTime GetTime(object owner)
        {
            // The child is wrapped as an owner-bound ChildTime, so the parent drops and disposes
            // it on the first tick after a SObject or SObjectInternal owner is destroyed, or when
            // Remove(owner) is called.
            ILRSTime time = new ILRSTime();
            _handlers.Add(new ChildTime(owner, time));
            return time;
        }

        /// <param name="ownerBound">the handler ends once its owner is destroyed</param>
        public ITimeHandler AddTimeout(object owner, Action action, float seconds, bool ownerBound = false)
        {
            return Add(new Timeout(owner, ownerBound, action, seconds));
        }

        public ITimeHandler AddInterval(object owner, Action action, float seconds, bool ownerBound = false)
        {
            // Adapter that discards the tick count so both overloads share the Interval class.
            return Add(new Interval(owner, ownerBound, count => action(), seconds));
        }

        /// <summary>
        /// The action is given how many times the interval has ticked, this tick included.
        /// </summary>
        public ITimeHandler AddInterval(object owner, Action<int> action, float seconds, bool ownerBound = false)
        {
            return Add(new Interval(owner, ownerBound, action, seconds));
        }

        public ITimeHandler AddFrameLoop(object owner, Action<float> action)
        {
            return Add(new FrameLoop(owner, action));
        }

        public void Remove(ITimeHandler handler)
        {
            // Ends the handler only if this time still held it, so removing twice, or removing a
            // handler that belongs to another time, does nothing.
            if (handler is ILRSTimeHandlerBase h && _handlers.Remove(h))
            {
                h.End();
            }
        }

        /// <summary>
        /// Removes every handler and child time that the owner added.
        /// </summary>
        public void Remove(object owner)
        {
            // Iterates a copy because Remove(h) shrinks the list; owners are matched by reference
            // equality.
            foreach (ILRSTimeHandlerBase h in _handlers.ToArray())
            {
                if (h.Owner == owner)
                {
                    Remove(h);
                }
            }
        }

        /// <summary>
        /// Each call makes a new manager whose constructor registers a child time owned by that
        /// manager, so disposing the manager detaches it on this time's next tick.
        /// </summary>
        public ILRSCoroutine GetCoroutineManager() => new ILRSCoroutine(this);

        /// <summary>
        /// Advances every handler by the frame's time; handlers added meanwhile start next frame.
        /// </summary>
        public void Tick(float deltaTime)
        {
            DeltaTime = deltaTime;
            // Works on a snapshot, so handlers added during this loop first tick next frame, and
            // handlers removed during it are still visited but skipped by the Ended check.
            foreach (ILRSTimeHandlerBase h in _handlers.ToArray())
            {
                // A handler's action may have disposed this time; stop at once instead of ticking
                // handlers that OnDispose has already ended.
                if (Destroyed)
                {
                    return;
                }

                if (h.Ended)
                {
                    continue;
                }

                // Owner-bound handlers whose owner is gone are removed before they get a chance to
                // run.
                if (h.OwnerDestroyed)
                {
                    Remove(h);
                    continue;
                }

                // One failing handler is logged and the loop goes on to the rest; the failing
                // handler is kept unless it had already ended itself.
                try
                {
                    h.Tick(deltaTime);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }

                // Timeouts and child times end themselves inside Tick and are dropped here; Remove
                // is not needed because End has already run.
                if (h.Ended)
                {
                    _handlers.Remove(h);
                }
            }
        }

        private ITimeHandler Add(ILRSTimeHandlerBase handler)
        {
            _handlers.Add(handler);
            return handler;
        }

        protected override void OnDispose()
        {
            // ChildTime.End disposes its child, so disposing a time disposes its whole subtree.
            foreach (ILRSTimeHandlerBase h in _handlers)
            {
                h.End();
            }

            _handlers.Clear();
        }

        private sealed class ChildTime : ILRSTimeHandlerBase
        {
            private readonly ILRSTime _time;

            public ChildTime(object owner, ILRSTime time) : base(owner, true)
            {
                _time = time;
            }

            internal override void Tick(float deltaTime)
            {
                // The child was disposed directly rather than through this entry; ending here lets
                // the parent's Tick drop the entry right after this call.
                if (_time.Destroyed)
                {
                    End();
                    return;
                }

                _time.Tick(deltaTime);
            }

            internal override void End()
            {
                base.End();
                // Dispose on SObjectInternal returns early if already destroyed, so ending an
                // entry whose child was already disposed is harmless.
                _time.Dispose();
            }
        }

        private sealed class Timeout : ILRSTimeHandlerBase
        {
            private readonly Action _action;
            private readonly float _seconds;
            private float _elapsed;

            public Timeout(object owner, bool ownerBound, Action action, float seconds) : base(owner, ownerBound)
            {
                _action = action;
                _seconds = seconds;
            }

            internal override void Tick(float deltaTime)
            {
                _elapsed += deltaTime;
                // The 1e-4 tolerance absorbs float rounding in summed frame times; for seconds 1,
                // an elapsed total of 0.99995 already fires.
                if (_elapsed >= _seconds - 1e-4f)
                {
                    // Ends before running the action, so even if the action throws, the parent's
                    // Tick still sees Ended and drops the timeout.
                    End();
                    _action();
                }
            }
        }

        private sealed class Interval : ILRSTimeHandlerBase
        {
            private readonly Action<int> _action;
            private readonly float _seconds;
            private float _elapsed;
            private int _count;

            public Interval(object owner, bool ownerBound, Action<int> action, float seconds) : base(owner, ownerBound)
            {
                _action = action;
                _seconds = seconds;
            }

            internal override void Tick(float deltaTime)
            {
                _elapsed += deltaTime;
                // Catches up on long frames: with seconds 0.5 and 1.2 elapsed it fires twice, with
                // counts 1 and 2, and keeps 0.2. The Ended check stops the loop if an action
                // removes this interval.
                while (_elapsed >= _seconds - 1e-4f && !Ended)
                {
                    // Subtracts one period instead of resetting, so the leftover carries over and
                    // firings do not drift later.
                    _elapsed -= _seconds;
                    _action(++_count);
                }
            }
        }

        private sealed class FrameLoop : ILRSTimeHandlerBase
        {
            private readonly Action<float> _action;

            /// <summary>
            /// Frame loops are always owner-bound, so they stop on their own when a SObject or
            /// SObjectInternal owner is destroyed.
            /// </summary>
            public FrameLoop(object owner, Action<float> action) : base(owner, true)
            {
                _action = action;
            }

            internal override void Tick(float deltaTime) => _action(deltaTime);
        }
    }
}

namespace ILRuntime.Redstone.TimeSystem
{
    /// <summary>
    /// Empty on purpose: it gives callers a handle they can pass back to Remove without exposing
    /// Tick or End.
    /// </summary>
    public interface ITimeHandler
    {
    }

    public abstract class ILRSTimeHandlerBase : ITimeHandler
    {
        /// <summary>
        /// Framework loops (entity updates) are marked hidden from the game's own timers.
        /// </summary>
        public bool __hidden__;

        /// <summary>
        /// When false, the handler keeps running after its owner is destroyed and must be removed
        /// explicitly.
        /// </summary>
        private readonly bool _ownerBound;

        protected ILRSTimeHandlerBase(object owner, bool ownerBound)
        {
            Owner = owner;
            _ownerBound = ownerBound;
        }

        public object Owner { get; }

        internal bool Ended { get; private set; }

        /// <summary>
        /// Only SObject and SObjectInternal owners can be detected as destroyed; an owner of any
        /// other type never counts as destroyed.
        /// </summary>
        internal bool OwnerDestroyed => _ownerBound && (Owner is SObject so && so.Destroyed || Owner is SObjectInternal si && si.Destroyed);

        internal abstract void Tick(float deltaTime);

        /// <summary>
        /// Only marks the handler; removing it from the list is left to the owning time's Tick or
        /// Remove.
        /// </summary>
        internal virtual void End()
        {
            Ended = true;
        }
    }
}
