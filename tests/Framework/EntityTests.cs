/*
 * Exercises the entity layer through a test scene: scenes hold named areas, areas hold entities,
 * and entities hold components and child entities. Updates run from the engine loop. Each test
 * loads a fresh EcsScene through TestWorld. It then checks lookups, component injection and
 * arguments, update scheduling, and what disposal takes down with it. Probe records awake and
 * dispose events in a static list shared by every test, so a test that reads that list clears it
 * first.
 */
using System.Collections.Generic;
using ILRuntime.Redstone;
using UnityEngine;
using Xunit;

namespace Tests.Framework
{
    public class EntityTests
    {
        /// <summary>
        /// Binds this scene class to the engine scene named test-ecs.
        /// </summary>
        [SceneEntrance("test-ecs")]
        public class EcsScene : SScene
        {
        }

        public class Service
        {
        }

        public class Probe : SComp
        {
            /// <summary>
            /// Static, so it collects events from every Probe in every scene; tests clear it before
            /// reading it.
            /// </summary>
            public static readonly List<string> Events = new List<string>();

            /// <summary>
            /// Filled in when the component is added; the first test asserts it is not null right
            /// after AddComp.
            /// </summary>
            [CompInject]
            public Service service;

            public int level;
            public object[] args;
            public int updates;

            /// <summary>
            /// Keeps the arguments given to AddComp. The name is read here before any test sets it,
            /// so awake events carry an empty name.
            /// </summary>
            protected override void Awake(object[] args)
            {
                this.args = args;
                Events.Add("awake " + name);
            }

            /// <summary>
            /// Counts calls so tests can tell how many frames reached this component.
            /// </summary>
            public override void Update(float t)
            {
                updates++;
            }

            /// <summary>
            /// Records the name the test set, which lets the first test read the order in which
            /// components are disposed.
            /// </summary>
            protected override void OnDispose()
            {
                Events.Add("dispose " + name);
                base.OnDispose();
            }
        }

        public class OtherProbe : Probe
        {
        }

        [Fact]
        public void EntitiesAndComponentsLiveInAreas()
        {
            EcsScene scene = TestWorld.Load<EcsScene>();
            Assert.NotNull(scene.GetArea(SArea.DEFAULT_NAME));
            SArea area = scene.AddArea("toys");
            // Adding a second area with the same name logs an error and returns null rather than
            // replacing the first.
            Assert.Contains("[error]", TestWorld.CaptureLog(() => Assert.Null(scene.AddArea("toys"))));

            SEntity e = scene.AddEntity("e1", "toys");
            Assert.Same(e, area.GetEntity("e1"));
            Assert.Same(scene, e.ParentScene);

            // Earlier tests may have left events in the shared list.
            Probe.Events.Clear();
            SEntity loose = area.AddEntity();
            Probe early = loose.AddComp<Probe>();
            // AddComp with no arguments hands Awake an empty array, not null.
            Assert.Empty(early.args);
            Assert.NotNull(early.service);
            Probe late = loose.AddComp<Probe>(7);
            Assert.Equal(new object[] { 7 }, late.args);

            SEntity child = loose.AddChild("child");
            OtherProbe deep = child.AddComp<OtherProbe>();
            Assert.Same(area.Time, child.Time);
            SEntity grandChild = child.AddChild("grand");
            // The parent search starts at the nearest ancestor. Child holds deep, an OtherProbe
            // and so a Probe, and it is found before the Probes on loose.
            Assert.Same(deep, grandChild.GetCompInParent<Probe>());
            Assert.Same(early, grandChild.GetCompInParent<Probe>().Entity.ParentEntity.GetComp<Probe>());
            // Components on the entity itself come before those of its children, so early, the
            // first added to loose, is returned.
            Assert.Same(early, loose.GetCompInChildren<Probe>());
            Assert.Same(deep, loose.GetCompInChildren<OtherProbe>());
            // Counts: loose holds early and late, giving 2. Adding child's deep gives 3. From
            // grandChild, which holds none, the ancestors give deep, early and late, again 3.
            Assert.Equal(2, loose.GetComps<Probe>().Length);
            Assert.Equal(3, loose.GetCompsInChildren<Probe>().Length);
            Assert.Equal(3, grandChild.GetCompsInParent<Probe>().Length);
            // A name that no component carries gives null.
            Assert.Null(loose.GetComp<Probe>("named"));

            early.name = "early";
            late.name = "late";
            // After disposal, late is recorded before early, the reverse of the order they were
            // added in.
            loose.Dispose();
            Assert.Equal(new[] { "awake ", "awake ", "awake ", "dispose late", "dispose early" }, Probe.Events);
            Assert.True(early.Destroyed && late.Destroyed);
        }

        [Fact]
        public void MovingAnEntityUnderAParentKeepsTheParentInItsAreaAndUpdatesTheChildOnce()
        {
            EcsScene scene = TestWorld.Load<EcsScene>();
            SEntity parent = scene.AddEntity("parent");
            SEntity moved = scene.AddEntity("moved");
            Probe probe = moved.AddComp<Probe>();
            probe.EnableUpdate();
            parent.EnableUpdate();
            // Re-parenting takes moved out of the area's own lookup while parent stays in it. The
            // probe must still be updated once a frame, not once through the area and again
            // through the parent.
            parent.AddChild(moved);
            SArea area = scene.GetArea(SArea.DEFAULT_NAME);
            Assert.Same(parent, area.GetEntity("parent"));
            Assert.Null(area.GetEntity("moved"));
            EngineLoop.Run(0.5f);
            // The same range as a plain updated component, so no frame updates the probe twice.
            Assert.InRange(probe.updates, 14, 16);
        }

        [Fact]
        public void SceneDataFillsFieldsOfTheBoundObject()
        {
            EcsScene scene = TestWorld.Load<EcsScene>();
            GameObject go = new GameObject("data-holder");
            SECSData data = go.AddComponent<SECSData>();
            // The data names the component by its full type name and sets fields by name; the
            // values show up once that component is added.
            data.comps.Add(new SECSData.CompData
            {
                typeFullName = typeof(Probe).FullName,
                fields = new[] { new SECSData.FieldData { fieldName = "level", value = 42 } }
            });

            // An entity whose name matches an existing GameObject is bound to it, and the mapping
            // works both ways.
            SEntity e = scene.AddEntity("data-holder");
            Assert.Same(go, e.UnityObject);
            Assert.Same(e, go.EntityRef());
            Assert.Equal(42, e.AddComp<Probe>().level);
        }

        [Fact]
        public void UpdatesRunEveryFrameUntilCancelledOrDisposed()
        {
            EcsScene scene = TestWorld.Load<EcsScene>();
            Probe probe = scene.AddEntity().AddComp<Probe>();
            probe.EnableUpdate();
            EngineLoop.Run(0.5f);
            // 14 to 16 is one frame either side of 15 updates in 0.5 s; the later 5 to 7 is the
            // same around 6 in 0.2 s.
            Assert.InRange(probe.updates, 14, 16);

            // Once CancelUpdate is set the count stays put, and moving the entity to another area
            // does not bring updates back.
            probe.Entity.CancelUpdate = true;
            int before = probe.updates;
            EngineLoop.Run(0.5f);
            Assert.Equal(before, probe.updates);
            scene.AddArea("elsewhere").AddEntity(probe.Entity);
            EngineLoop.Run(0.5f);
            Assert.Equal(before, probe.updates);

            SEntity parent = scene.AddEntity();
            parent.EnableUpdate();
            Probe child = parent.AddChild("child").AddComp<Probe>();
            child.EnableUpdate();
            EngineLoop.Run(0.2f);
            Assert.InRange(child.updates, 5, 7);
            // Disposing the parent also stops updates of a component on its child.
            parent.Dispose();
            EngineLoop.Run(0.5f);
            Assert.InRange(child.updates, 5, 7);
        }

        [Fact]
        public void DisposingTheSceneDisposesEveryArea()
        {
            EcsScene scene = TestWorld.Load<EcsScene>();
            SArea a = scene.AddArea("a");
            SArea b = scene.AddArea("b");
            // Loading the scene again ends the previous one and every area it held.
            TestWorld.Load<EcsScene>();
            Assert.True(scene.Destroyed && a.Destroyed && b.Destroyed);
        }

        [Fact]
        public void OrphansAreRefusedAndAreasGoOnlyWhenEmptyOrForced()
        {
            // A component needs an entity that sits in an area, and an entity needs an area that
            // sits in a scene; otherwise these throw NotSupportedException.
            Assert.Throws<System.NotSupportedException>(() => SEntity.Empty().AddComp<Probe>());
            Assert.Throws<System.NotSupportedException>(() => SArea.Empty("orphan").AddEntity());
            EcsScene scene = TestWorld.Load<EcsScene>();
            SEntity e = scene.AddEntity();
            // A type that is not a component is refused with a logged error and a null result.
            Assert.Contains("[error]", TestWorld.CaptureLog(() => Assert.Null(e.AddComp(typeof(string)))));
            // Even when forced, removing the default area still leaves an area under that name.
            scene.RemoveArea(SArea.DEFAULT_NAME, true);
            Assert.NotNull(scene.GetArea(SArea.DEFAULT_NAME));
            SArea full = scene.AddArea("full");
            full.AddEntity();
            // Without the force flag an area that still holds an entity stays; with it the area
            // goes.
            scene.RemoveArea("full");
            Assert.Same(full, scene.GetArea("full"));
            scene.RemoveArea("full", true);
            Assert.Null(scene.GetArea("full"));
        }
    }
}
