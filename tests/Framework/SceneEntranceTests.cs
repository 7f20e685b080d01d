/*
 * Checks how loading an engine scene starts its script scene and ends the old one. It also checks
 * how scene objects are found by id, and how owned objects are disposed at quit or along with an
 * entity. The entrance attribute maps an engine scene name to an SScene class. Loading that engine
 * scene and running one frame makes the class current and destroys the previous scene with its
 * entities.
 */
using System;
using ILRuntime.Redstone;
using ILRuntime.Redstone.Bridging;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Framework
{
    public class SceneEntranceTests
    {
        [SceneEntrance("test-entrance-a")]
        public class SceneA : SScene
        {
            /// <summary>
            /// Set in Awake, so a non-null value shows that Awake ran when the scene was loaded.
            /// </summary>
            public SEntity made;

            protected override void Awake()
            {
                made = AddEntity("made");
            }
        }

        [SceneEntrance("test-entrance-b")]
        public class SceneB : SScene
        {
        }

        public class Owned : SObject
        {
            public int disposals;

            protected override void OnDispose()
            {
                disposals++;
            }
        }

        public class Keeper : SComp
        {
        }

        [Fact]
        public void LoadingAnEngineSceneStartsItsEntranceAndEndsTheOldOne()
        {
            SceneA a = TestWorld.Load<SceneA>();
            Assert.NotNull(a.made);
            Assert.NotNull(a.IOC);

            SceneManager.LoadScene("test-entrance-b");
            // The switch is checked only after one frame has run.
            EngineLoop.Frame();
            Assert.IsType<SceneB>(ILRSBridge.CurrentScene);
            Assert.True(a.Destroyed && a.made.Destroyed);

            // An engine scene with no bound class leaves no current script scene.
            SceneManager.LoadScene("test-no-entrance");
            EngineLoop.Frame();
            Assert.Null(ILRSBridge.CurrentScene);
        }

        [Fact]
        public void RegistryFindsSceneObjectsByIdAndKeepsThemUntilTheSceneChanges()
        {
            TestWorld.Load<SceneB>();
            GameObject sign = new GameObject("sign");
            new GameObject("cup").transform.SetParent(sign.transform);
            // The object is looked up by its GameObject name and is still found once it is
            // inactive. GetByName follows the given names down to a child.
            Assert.Same(sign, ILRSObjectRegistry.GetByID("sign"));
            sign.SetActive(false);
            Assert.Same(sign, ILRSObjectRegistry.GetByID("sign"));
            Assert.Equal("cup", ILRSObjectRegistry.GetByName(sign, new[] { "cup" }).name);

            // Even an object kept across the load is not returned after the scene changes; the
            // lookup gives the new object with that name.
            UnityEngine.Object.DontDestroyOnLoad(sign);
            TestWorld.Load<SceneB>();
            GameObject next = new GameObject("sign");
            Assert.Same(next, ILRSObjectRegistry.GetByID("sign"));
        }

        [Fact]
        public void ExitBinAndDieTogetherDisposeWhatTheyHold()
        {
            SceneA scene = TestWorld.Load<SceneA>();
            Owned signed = new Owned();
            Owned early = new Owned();
            ExitBin.SignUp(signed);
            ExitBin.SignUp(early);
            // An object disposed before quit is not disposed again at quit, so both counts end at
            // 1.
            early.Dispose();
            EngineLoop.Quit();
            Assert.Equal(1, signed.disposals);
            Assert.Equal(1, early.disposals);

            SObjectDieTogether together = scene.AddEntity().AddComp<SObjectDieTogether>();
            Owned held = new Owned();
            Owned released = new Owned();
            together.AddObject(held);
            together.AddObject(released);
            // A removed object is not disposed with the entity, and one added after the entity is
            // gone is disposed at once, giving 1, 0, 1.
            together.RemoveObject(released);
            together.Entity.Dispose();
            Owned late = new Owned();
            together.AddObject(late);
            Assert.Equal(new[] { 1, 0, 1 }, new[] { held.disposals, released.disposals, late.disposals });
        }

        [Fact]
        public void IlWrappersCallTheirTargets()
        {
            int sum = 0;
            new ILAction<int, int>((x, y) => sum = x + y).Invoke(2, 3);
            Assert.Equal(5, sum);
            Assert.Equal(6, new ILFunc<int, int>(x => x * 2).Invoke(3));
            // A wrapper around a null delegate throws NullReferenceException when invoked, not
            // when built.
            Assert.Throws<NullReferenceException>(() => new ILFunc<int>(null).Invoke());
        }
    }
}
