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

        [Fact]
        public void ListenersHearTheirSignalUntilRemoved()
        {
            TestWorld.Load<SignalScene>();
            SignalManager signals = new SignalManager();
            Owner owner = new Owner();
            List<string> heard = new List<string>();
            System.Action plain = () => heard.Add("plain");
            signals.Detect<Fed>(owner, plain);
            signals.Detect<Fed>(owner, f => heard.Add("fed " + f.amount));
            signals.Detect<Signal>(owner, () => heard.Add("base"));

            signals.Activate(new Fed { amount = 2 });
            Assert.Equal(new[] { "plain", "fed 2" }, heard);

            heard.Clear();
            Signal asBase = new Fed { amount = 1 };
            signals.Activate(asBase);
            Assert.Equal(new[] { "plain" }, heard);

            heard.Clear();
            signals.Remove<Fed>(plain);
            signals.Activate(new Fed { amount = 3 });
            Assert.Equal(new[] { "fed 3" }, heard);

            heard.Clear();
            signals.Remove<Fed>(owner);
            signals.Activate(new Fed());
            Assert.Empty(heard);

            Assert.Contains("[error]", TestWorld.CaptureLog(() => signals.Detect<Fed>(null, plain)));
            signals.Activate(new Fed());
            Assert.Empty(heard);
        }

        [Fact]
        public void TheSweepDropsListenersOfDestroyedOwners()
        {
            TestWorld.Load<SignalScene>();
            SignalManager signals = new SignalManager();
            Owner owner = new Owner();
            int heard = 0;
            signals.Detect<Fed>(owner, () => heard++);
            owner.Dispose();
            signals.Activate(new Fed());
            Assert.Equal(1, heard);

            EngineLoop.Run(5.1f);
            signals.Activate(new Fed());
            Assert.Equal(1, heard);
        }

        [Fact]
        public void GlobalIsOneInstanceUntilDisposed()
        {
            SignalManager global = SignalManager.Global;
            Assert.Same(global, SignalManager.Global);
            global.Dispose();
            Assert.NotSame(global, SignalManager.Global);
        }
    }
}
