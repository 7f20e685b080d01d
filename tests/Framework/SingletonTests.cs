/*
 * Checks that SSingleton instances are made on first use of Ins. A scene change ends a plain
 * singleton but keeps one constructed with base(true).
 */
using ILRuntime.Redstone;
using Xunit;

namespace Tests.Framework
{
    public class SingletonTests
    {
        [SceneEntrance("test-singleton")]
        public class SingletonScene : SScene
        {
        }

        public class SceneBound : SSingleton<SceneBound>
        {
            public int awakes;

            protected override void Awake()
            {
                // Counts Awake calls; the test expects one even though Ins is read twice.
                awakes++;
            }

            protected override void OnDispose()
            {
            }
        }

        public class CrossScene : SSingleton<CrossScene>
        {
            /// <summary>
            /// Passing true keeps this instance across scene loads.
            /// </summary>
            public CrossScene() : base(true)
            {
            }

            protected override void Awake()
            {
            }

            protected override void OnDispose()
            {
            }
        }

        [Fact]
        public void SceneBoundInstanceEndsWithItsSceneAndCrossSceneStays()
        {
            TestWorld.Load<SingletonScene>();
            SceneBound first = SceneBound.Ins;
            Assert.Same(first, SceneBound.Ins);
            Assert.Equal(1, first.awakes);
            CrossScene cross = CrossScene.Ins;

            TestWorld.Load<SingletonScene>();
            Assert.True(first.Destroyed);
            // After the reload, Ins makes a new instance in place of the destroyed one.
            Assert.NotSame(first, SceneBound.Ins);
            Assert.Same(cross, CrossScene.Ins);
            Assert.False(cross.Destroyed);
        }
    }
}
