/*
 * Tests the scene's time service: timeouts, intervals and per-frame loops run on engine frame
 * time, each tied to an owner object. Handlers stop when removed one by one, when their owner's
 * handlers are removed, or when their owner or the scene ends. GetTime gives an owner a child time
 * that ends with it.
 */
using System.Collections.Generic;
using ILRuntime.Redstone;
using ILRuntime.Redstone.TimeSystem;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class TimeTests
    {
        [SceneEntrance("test-time")]
        public class TimeScene : SScene
        {
        }

        public class Owner : SObject
        {
            protected override void OnDispose()
            {
            }
        }

        [Fact]
        public void TimersRunOnFrameTime()
        {
            TimeScene scene = TestWorld.Load<TimeScene>();
            Owner owner = new Owner();
            int timeouts = 0;
            List<int> ticks = new List<int>();
            float looped = 0f;
            scene.Time.AddTimeout(owner, () => timeouts++, 0.5f);
            // The interval callback gets a count starting at 1.
            scene.Time.AddInterval(owner, i => ticks.Add(i), 0.2f);
            scene.Time.AddFrameLoop(owner, dt => looped += dt);

            // 0.4 s falls short of the 0.5 s timeout, and the extra 0.25 s passes it. By 0.65 s
            // the 0.2 s interval has fired at 0.2, 0.4 and 0.6, and the frame loop has summed
            // about 0.65 s of deltas.
            EngineLoop.Run(0.4f);
            Assert.Equal(0, timeouts);
            EngineLoop.Run(0.25f);
            Assert.Equal(1, timeouts);
            Assert.Equal(new[] { 1, 2, 3 }, ticks);
            Assert.InRange(looped, 0.6f, 0.7f);

            EngineLoop.Run(1f);
            // A timeout fires only once.
            Assert.Equal(1, timeouts);
        }

        [Fact]
        public void HandlersStopWhenRemovedOrWhenTheirOwnerEnds()
        {
            TimeScene scene = TestWorld.Load<TimeScene>();
            Owner owner = new Owner();
            Owner other = new Owner();
            int byHandler = 0;
            int byOwner = 0;
            int bound = 0;
            int unbound = 0;
            int child = 0;
            ITimeHandler handler = scene.Time.AddInterval(other, () => byHandler++, 0.1f);
            scene.Time.AddInterval(owner, () => byOwner++, 0.1f);
            // With the last argument true the timeout goes with its owner; bound2 is disposed
            // before it is due, so it never fires.
            scene.Time.AddTimeout(owner, () => bound++, 0.1f, true);
            scene.Time.AddTimeout(other, () => unbound++, 0.1f);
            ILRSTime childTime = scene.Time.GetTime(other);
            // A child time of other; at 0.1 s, 0.35 s gives 3 or 4 ticks depending on where frames
            // fall.
            childTime.AddInterval(this, () => child++, 0.1f);

            scene.Time.Remove(handler);
            // Removing by owner drops both the interval and the timeout of that owner.
            scene.Time.Remove(owner);
            Owner bound2 = new Owner();
            scene.Time.AddTimeout(bound2, () => bound++, 0.1f, true);
            bound2.Dispose();
            EngineLoop.Run(0.35f);
            Assert.Equal(0, byHandler + byOwner + bound);
            Assert.Equal(1, unbound);
            Assert.InRange(child, 3, 4);

            // Disposing the owner stops its child time and marks it destroyed.
            other.Dispose();
            int seen = child;
            EngineLoop.Run(0.35f);
            Assert.Equal(seen, child);
            Assert.True(childTime.Destroyed);
        }

        [Fact]
        public void SceneTimeEndsWithTheScene()
        {
            TimeScene scene = TestWorld.Load<TimeScene>();
            int fired = 0;
            scene.Time.AddTimeout(this, () => fired++, 0.2f);
            // Loading the scene again ends the old scene's time before the 0.2 s timeout is due.
            TestWorld.Load<TimeScene>();
            EngineLoop.Run(0.5f);
            Assert.Equal(0, fired);
        }
    }
}
