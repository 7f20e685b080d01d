/*
 * Exercises the Atomioc container's rule API: transient, mapped, factory-built, lazy and eager
 * singleton, and given-instance bindings, each resolved by type and optional name. It also covers
 * Get with optional creation, Remove, child containers and automatic rules. A second test checks
 * that reusing a name, re-targeting a finished rule, or asking for an impossible build throws the
 * matching exception.
 */
using System;
using ILRuntime.Redstone;
using Xunit;

namespace Tests.Framework
{
    public class AtomiocTests
    {
        public interface IFood
        {
        }

        public class Rice : IFood
        {
            /// <summary>
            /// Static, so it counts every construction in the process. It is reset to 0 before the
            /// singleton checks so the counts can be read exactly.
            /// </summary>
            public static int Made;
            public string Tag;

            public Rice()
            {
                Made++;
            }
        }

        /// <summary>
        /// Has no parameterless constructor. AsItIs rejects it with NotSupportedException, and auto
        /// rules resolve it to null with a logged error.
        /// </summary>
        public class NoDefaultCtor
        {
            public NoDefaultCtor(int x)
            {
            }
        }

        [Fact]
        public void RulesResolveAsTheyAreSet()
        {
            Atomioc ioc = new Atomioc();
            ioc.Set<Rice>().AsItIs();
            Assert.NotSame(ioc.Resolve<Rice>(), ioc.Resolve<Rice>());

            ioc.Set<IFood>().To<Rice>();
            Assert.IsType<Rice>(ioc.Resolve<IFood>());
            ioc.Set<IFood>("custom").FromCustomConstructor(o => new Rice { Tag = "custom" });
            Assert.Equal("custom", ((Rice)ioc.Resolve<IFood>("custom")).Tag);

            // Trace: the lazy singleton builds nothing on Set (0), builds once on the first
            // Resolve (1) and reuses that instance after. AsSingleton(true) builds at once (2).
            Rice.Made = 0;
            ioc.Set<Rice>("lazy").AsSingleton();
            Assert.Equal(0, Rice.Made);
            Rice single = ioc.Resolve<Rice>("lazy");
            Assert.Same(single, ioc.Resolve<Rice>("lazy"));
            Assert.Equal(1, Rice.Made);
            ioc.Set<Rice>("eager").AsSingleton(true);
            Assert.Equal(2, Rice.Made);

            Rice given = new Rice();
            ioc.Set<IFood>("given").ToSingleInstance(given);
            Assert.Same(given, ioc.Resolve<IFood>("given"));

            // The unnamed Rice rule from the start answers Get. An unknown name gives null unless
            // the second argument is true, which makes one.
            Assert.NotNull(ioc.Get<Rice>());
            Assert.Null(ioc.Get<Rice>("absent"));
            Assert.NotNull(ioc.Get<Rice>("made", true));
            ioc.Remove<Rice>();
            Assert.Null(ioc.Resolve<Rice>());

            // A fresh child does not answer the parent's unnamed IFood rule; it gives null rather
            // than throwing.
            Assert.Null(ioc.CreateChild().Resolve<IFood>());
            ioc.autoRules = true;
            // With autoRules on, an unset name resolves, and Get then finds it, so resolving added
            // a rule.
            Assert.NotNull(ioc.Resolve<Rice>("auto"));
            Assert.NotNull(ioc.Get<Rice>("auto"));
            string log = TestWorld.CaptureLog(() => Assert.Null(ioc.Resolve<NoDefaultCtor>()));
            Assert.Contains("[error]", log);
        }

        [Fact]
        public void ConflictingOrImpossibleRulesThrow()
        {
            Atomioc ioc = new Atomioc();
            // Set alone, with no binding chosen, already claims the name, so the same name fails
            // the second time.
            ioc.Set<Rice>("a");
            Assert.Throws<InvalidOperationException>(() => ioc.Set<Rice>("a"));

            Atomioc.Rule<IFood> rule = ioc.Set<IFood>().To<Rice>();
            // Once bound with To, the rule can't switch to AsItIs. After AsSingleton,
            // ToSingleInstance also throws until Complex is called, and HardReset lets To be set
            // again.
            Assert.Throws<InvalidOperationException>(() => rule.AsItIs());
            rule.AsSingleton();
            Assert.Throws<InvalidOperationException>(() => rule.ToSingleInstance(new Rice()));
            rule.Complex().ToSingleInstance(new Rice());
            rule.HardReset().To<Rice>();

            Assert.Throws<NotSupportedException>(() => ioc.Set<IFood>("abstract").AsItIs());
            Assert.Throws<NotSupportedException>(() => ioc.Set<NoDefaultCtor>().AsItIs());
            // Called without a factory, FromCustomConstructor throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => ioc.Set<Rice>("null").FromCustomConstructor());
        }
    }
}
