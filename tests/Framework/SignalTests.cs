/*
 * Tests SignalManager, which maps a signal type to listeners that each belong to an owner.
 * Activate calls the listeners registered for the signal's runtime type in the order they were
 * added. Listeners are dropped by delegate, by owner, or by a sweep after their owner is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using ILRuntime.Redstone;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class SignalTests
    {
        [SceneEntrance("test-signal")]
        public class SignalScene : SScene
        {
        }

        public class Fed : Signal
        {
            public int amount;
        }

        public class Owner : SObject
        {
            protected override void OnDispose()
            {
            }
        }

        public class Listener
        {
            public readonly List<string> heard = new List<string>();

            public void Plain() => heard.Add("plain");

            public void Typed(Fed f) => heard.Add("fed " + f.amount);
        }

        [Fact]
        public void ListenersHearTheirSignalUntilRemoved()
        {
            TestWorld.Load<SignalScene>();
            SignalManager signals = new SignalManager();
            Owner owner = new Owner();
            Listener listener = new Listener();
            List<string> heard = listener.heard;
            // A listener may take no argument or the signal itself; both kinds are called for one
            // Fed.
            signals.Detect<Fed>(owner, listener.Plain);
            signals.Detect<Fed>(owner, listener.Typed);
            // Registered for the base Signal type, this listener is not called for any Fed below,
            // so matching is on the exact type.
            signals.Detect<Signal>(owner, () => heard.Add("base"));

            signals.Activate(new Fed { amount = 2 });
            Assert.Equal(new[] { "plain", "fed 2" }, heard);

            heard.Clear();
            // Held in a variable of the base type, the signal still reaches Fed listeners, so
            // dispatch follows the runtime type.
            Signal asBase = new Fed { amount = 1 };
            signals.Activate(asBase);
            Assert.Equal(new[] { "plain", "fed 1" }, heard);

            heard.Clear();
            // Removing by delegate drops only that one listener.
            signals.Remove<Fed>(listener.Plain);
            signals.Activate(new Fed { amount = 3 });
            Assert.Equal(new[] { "fed 3" }, heard);

            heard.Clear();
            signals.Remove<Fed>(listener.Typed);
            signals.Activate(new Fed());
            Assert.Empty(heard);

            signals.Detect<Fed>(owner, listener.Plain);
            // Removing by owner drops that owner's Fed listeners without naming the delegate.
            signals.Remove<Fed>(owner);
            signals.Activate(new Fed());
            Assert.Empty(heard);

            // A null owner is refused with a logged error, and the listener is not added.
            Assert.Contains("[error]", TestWorld.CaptureLog(() => signals.Detect<Fed>(null, listener.Plain)));
            signals.Activate(new Fed());
            Assert.Empty(heard);
        }

        [Fact]
        public void AListenerThatRemovesItselfLetsTheNextOneHearTheSignal()
        {
            TestWorld.Load<SignalScene>();
            SignalManager signals = new SignalManager();
            Owner owner = new Owner();
            List<string> heard = new List<string>();
            Action once = null;
            once = () =>
            {
                heard.Add("once");
                // Removing itself during Activate must not skip the listener after it: the first
                // Activate gives once then next, the second only next.
                signals.Remove<Fed>(once);
            };
            signals.Detect<Fed>(owner, once);
            signals.Detect<Fed>(owner, () => heard.Add("next"));
            signals.Activate(new Fed());
            signals.Activate(new Fed());
            Assert.Equal(new[] { "once", "next", "next" }, heard);
        }

        [Fact]
        public void TheSweepDropsListenersOfDestroyedOwners()
        {
            TestWorld.Load<SignalScene>();
            SignalManager signals = new SignalManager();
            Owner owner = new Owner();
            int heard = 0;
            signals.Detect<Fed>(owner, () => heard++);
            // Disposing the owner alone does not stop the listener; the next Activate still
            // reaches it.
            owner.Dispose();
            signals.Activate(new Fed());
            Assert.Equal(1, heard);

            // After 5.1 seconds of frames the sweep has dropped the listener of the destroyed
            // owner.
            EngineLoop.Run(5.1f);
            signals.Activate(new Fed());
            Assert.Equal(1, heard);
        }
    }
}
