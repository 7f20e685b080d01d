/*
 * Keeps per-type lists of named rules that decide how an instance of a type is produced, and hands
 * out instances through them. Set registers a rule. The rule's fluent methods choose a target
 * type, a custom factory or a singleton, and To, AsItIs and both singleton calls validate that the
 * rule can still produce an instance. Get, Remove and Resolve look rules up by exact type and
 * name. Resolve runs the matching rule, and with autoRules on it registers and runs a plain rule
 * for an unknown concrete type. Lazy singleton construction in Resolve is serialized on one static
 * lock shared by every container.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Talmenix;

namespace ILRuntime.Redstone
{
    /*
     * 主角：IOC，形如XXXIOC
     * 对象概念：
     *  （1）Rule,包含了获取目标实例的全部必要信息。
     *  （2）Options，创建抛光时的参数选项。
     * 动作概念：
     *  （1）FROM，第一段，表示以原始类型为准。
     *  （2）TO，第二段，表示获取哪个类型的对象。
     *  （3）AS_IT_IS，以原始类型做为实例化出来对象的类型。
     *  （4）FromCustomConstructor,获取此类型的实例化对象的自定义方法
     *  （5）SingleInstance,ToSingleInstance以创建实例做为返回结果。
     */
    public class Atomioc : SObject
    {
        /// <summary>
        /// Static, so it is shared by every container and every rule; Rule&lt;TOrigin&gt;.Resolve
        /// takes it while a singleton is first built.
        /// </summary>
        private static object _lock = new object();
        /// <summary>
        /// Keyed by the exact requested type, so a rule for a base type is not found when a derived
        /// type is requested; within a list rules are told apart by name, and a null name is a
        /// valid key that only a null lookup matches.
        /// </summary>
        private readonly Dictionary<Type, List<Rule>> _rules = new Dictionary<Type, List<Rule>>();
        private Atomioc _parent = null;

        /// <summary>
        /// When true, Resolve for a type and name with no rule registers a standard rule for that
        /// type instead of returning default.
        /// </summary>
        public bool autoRules = false;

        public enum InstanceMode
        {
            Standard,
            Singleton,
        }

        /// <summary>
        /// Non-generic base so rules of different types can share one list; Atomioc casts entries
        /// back to Rule&lt;T&gt; using the list's key type, which holds because only Set&lt;T&gt;
        /// adds to that list.
        /// </summary>
        public class Rule
        {
            /// <summary>
            /// Compared with == by Set, Get, Remove and Resolve, so names are case-sensitive and
            /// null matches only null.
            /// </summary>
            public string __name__;
            protected Type _type;
            protected Type _toType;
            protected InstanceMode _instanceMode = InstanceMode.Standard;

            public Rule(string name, Type t)
            {
                __name__ = name;
                this._type = t;
            }
        }

        public class Rule<TOrigin> : Rule
        {
            /// <summary>
            /// Bit mask of configuration calls already made: To, FromCustomConstructor and AsItIs
            /// use bit 1, AsSingleton bit 2 and ToSingleInstance both bits. For example, after To
            /// the mask is 1. AsSingleton then passes because 1 &amp; 2 is 0 and leaves 3, and any
            /// later configuration call throws until Complex or HardReset.
            /// </summary>
            private int _currentModeValue;
            /// <summary>
            /// Set by Complex; turns off the mask check so settings can be combined or overwritten.
            /// </summary>
            private bool _complex;

            public Rule(string name, Type t) : base(name, t)
            {
            }

            /// <summary>
            /// Sets _toType before validation, so when Validate throws the rule keeps the new
            /// target type but the mask bit is not recorded.
            /// </summary>
            public Rule<TOrigin> To<TTarget>() where TTarget : TOrigin
            {
                const int value = 1;
                CheckModeCompatibility(value);
                _toType = typeof(TTarget);
                Validate();
                _currentModeValue |= value;
                return this;
            }

            /// <summary>
            /// The factory receives the options given to Resolve; in standard mode it runs on every
            /// Resolve, in singleton mode only until it returns a non-null object.
            /// </summary>
            public Rule<TOrigin> FromCustomConstructor(Func<ConstructOptions, TOrigin> constructor = null)
            {
                if (constructor == null)
                {
                    throw new ArgumentNullException("constructor");
                }

                const int value = 1;
                CheckModeCompatibility(value);
                _customCtor = constructor;
                _currentModeValue |= value;
                return this;
            }

            /// <summary>
            /// With stopBeingLazy the instance is built at once with fresh ConstructOptions, using
            /// whatever target type or factory is already set, so call To or FromCustomConstructor
            /// first; otherwise construction waits for the first Resolve.
            /// </summary>
            public Rule<TOrigin> AsSingleton(bool stopBeingLazy = false)
            {
                const int value = 2;
                CheckModeCompatibility(value);
                _instanceMode = InstanceMode.Singleton;
                if (stopBeingLazy)
                {
                    ConstructSingleton(new ConstructOptions());
                }

                Validate();
                _currentModeValue |= value;
                return this;
            }

            /// <summary>
            /// Stores the given object as the singleton and records its runtime type as the target;
            /// a null instance throws at instance.GetType().
            /// </summary>
            public Rule<TOrigin> ToSingleInstance(TOrigin instance)
            {
                const int value = 3;
                CheckModeCompatibility(value);
                _toType = instance.GetType();
                _instanceMode = InstanceMode.Singleton;
                _singletonInstance = instance;
                Validate();
                _currentModeValue |= value;
                return this;
            }

            /// <summary>
            /// Records no target, so Resolve falls through to the origin type; Validate fails
            /// unless that type is concrete with a public parameterless constructor.
            /// </summary>
            public Rule<TOrigin> AsItIs()
            {
                const int value = 1;
                CheckModeCompatibility(value);
                Validate();
                _currentModeValue |= value;
                return this;
            }

            public Rule<TOrigin> Complex()
            {
                _complex = true;
                return this;
            }

            /// <summary>
            /// Returns the rule to its unconfigured state, keeping only its name and origin type.
            /// </summary>
            public Rule<TOrigin> HardReset()
            {
                _toType = null;
                _instanceMode = InstanceMode.Standard;
                _currentModeValue = 0;
                _complex = false;
                _singletonInstance = default(TOrigin);
                _customCtor = null;
                return this;
            }

            /// <summary>
            /// Throws when any bit of the requested mode is already set, unless Complex was called.
            /// </summary>
            private void CheckModeCompatibility(int modeValue)
            {
                if (_complex) return;
                if ((_currentModeValue & modeValue) > 0)
                {
                    throw new InvalidOperationException("当前规则已经设置完毕，不能再执行其他设置，如果你执意要这么做，请先执行Complex方法！");
                }
            }

            /// <summary>
            /// Checks the rule can produce something in the same priority order Resolve uses: an
            /// existing singleton, then a factory, then the target type, then the origin type. Only
            /// the first path present is checked, so a set target type is never backed up by the
            /// origin type.
            /// </summary>
            private void Validate()
            {
                if (_type == null)
                {
                    throw new NullReferenceException("当前规则并未正确初始化！");
                }

                //单例的情况的第一优先级，其次是构造器，而后才是目标类型或原始类型
                if (_instanceMode == InstanceMode.Singleton && _singletonInstance != null)
                {
                    return;
                }

                if (_customCtor != null)
                {
                    return;
                }

                if (_toType != null)
                {
                    if (IsTypeAbstract(_toType))
                    {
                        throw new NotSupportedException("当前规则既无法创建单例，也没有目标类型，甚至无法实例化原始类型！");
                    }

                    if (!HasDefaultConstructor(_toType))
                    {
                        throw new NotSupportedException("当前规则既无法创建单例，也没有目标类型，甚至无法实例化原始类型！");
                    }

                    return;
                }

                if (IsTypeAbstract(_type))
                {
                    throw new NotSupportedException("当前规则既无法创建单例，也没有目标类型，甚至无法实例化原始类型！");
                }

                if (!HasDefaultConstructor(_type))
                {
                    throw new NotSupportedException("当前规则既无法创建单例，也没有目标类型，甚至无法实例化原始类型！");
                }
            }

            private TOrigin _singletonInstance;
            private Func<ConstructOptions, TOrigin> _customCtor;

            /// <summary>
            /// Picks the first path that applies: singleton mode builds once and then returns the
            /// stored object, a factory is called on each call, and otherwise the target or origin
            /// type is created through its public parameterless constructor.
            /// </summary>
            public TOrigin Resolve(ConstructOptions options)
            {
                if (_type == null)
                {
                    throw new NullReferenceException("当前规则并未正确初始化！");
                }

                //第一优先级：单例策略
                if (_instanceMode == InstanceMode.Singleton)
                {
                    lock (_lock)
                    {
                        // A null result from the factory leaves the slot empty, so the next
                        // Resolve tries to build it again.
                        if (_singletonInstance == null)
                        {
                            ConstructSingleton(options);
                        }
                    }

                    return _singletonInstance;
                }

                //第二优先级，自定义构造器
                if (_customCtor != null)
                {
                    return _customCtor(options);
                }

                //第三优先级，目标类型
                if (_toType != null)
                {
                    if (IsTypeAbstract(_toType))
                    {
                        throw new NotSupportedException("当前规则既无法创建单例，也没有目标类型，甚至无法实例化原始类型！");
                    }

                    ConstructorInfo toTypeDefaultConstructor = GetDefaultConstructor(_toType);
                    if (toTypeDefaultConstructor == null)
                    {
                        throw new NotSupportedException("当前规则既无法创建单例，也没有目标类型，甚至无法实例化原始类型！");
                    }

                    return (TOrigin)toTypeDefaultConstructor.Invoke(null);
                }

                //第四优先级，原始类型
                if (IsTypeAbstract(_type))
                {
                    throw new NotSupportedException("当前规则既无法创建单例，也没有目标类型，甚至无法实例化原始类型！");
                }

                ConstructorInfo typeDefaultConstructor = GetDefaultConstructor(_type);
                if (typeDefaultConstructor == null)
                {
                    throw new NotSupportedException("当前规则既无法创建单例，也没有目标类型，甚至无法实例化原始类型！");
                }

                return (TOrigin)typeDefaultConstructor.Invoke(null);
            }

            //方法既可以在resolve的时候被调用，也可以提前手工调用
            private void ConstructSingleton(ConstructOptions options)
            {
                // Same priority as Resolve without the singleton step: factory, then target type,
                // then origin type.
                if (_customCtor != null)
                {
                    _singletonInstance = _customCtor(options);
                    return;
                }

                if (_toType != null)
                {
                    _singletonInstance = ConstructInstance(_toType, "目标");
                    return;
                }

                _singletonInstance = ConstructInstance(_type, "原始");
            }

            /// <summary>
            /// typeType only names which type failed in the exception message.
            /// </summary>
            private TOrigin ConstructInstance(Type t, string typeType)
            {
                if (IsTypeAbstract(t))
                {
                    throw new NotSupportedException("当前规则的" + typeType + "类型不是一个具体类，无法实例化！");
                }

                ConstructorInfo constructor = t.GetConstructor(Type.EmptyTypes);
                if (constructor == null)
                {
                    throw new NotSupportedException("当前规则的" + typeType + "类型没有公开且无参的构造函数，无法实例化！");
                }

                return (TOrigin)constructor.Invoke(null);
            }
        }

        /// <summary>
        /// Anything that is neither a class nor a value type, such as an interface, counts as not
        /// instantiable, as do abstract classes.
        /// </summary>
        private static bool IsTypeAbstract(Type t) => t.IsClass || t.IsValueType ? t.IsAbstract || t.IsInterface : true;
        private static bool HasDefaultConstructor(Type t) => GetDefaultConstructor(t) != null;
        /// <summary>
        /// Finds only a public instance constructor with no parameters.
        /// </summary>
        private static ConstructorInfo GetDefaultConstructor(Type t) => t.GetConstructor(Type.EmptyTypes);

        public class ConstructOptions
        {
        }

        /// <summary>
        /// The child starts with no rules of its own; its parent is set only if this container is
        /// not destroyed.
        /// </summary>
        public Atomioc CreateChild()
        {
            Atomioc ioc = new Atomioc();
            ioc.SetParent(this);
            return ioc;
        }

        /// <summary>
        /// 设置一个Rule
        /// </summary>
        /// <param name="name">该rule的name</param>
        /// <param name="options">该IOC的options</param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public Rule<T> Set<T>(string name = null, ConstructOptions options = null)
        {
            // Throws when a rule of the same type and name exists, so each type-and-name pair has
            // at most one rule; the new rule is unconfigured until a fluent method is called on
            // it.
            Type type = typeof(T);
            Rule<T> rule = new Rule<T>(name, type);
            if (!_rules.TryGetValue(type, out var list))
            {
                list = new List<Rule>();
                list.Add(rule);
                _rules.Add(type, list);
            }
            else
            {
                int n = list.Count;
                for (int i = 0; i < n; i++)
                {
                    if (list[i].__name__ == name)
                    {
                        throw new InvalidOperationException("相同名称的规则已经存在！");
                    }
                }

                list.Add(rule);
            }

            return rule;
        }

        /// <summary>
        /// Returns null when nothing matches; with createIfNull the missing rule is registered
        /// unconfigured, which then resolves through the origin type's constructor.
        /// </summary>
        public Rule<T> Get<T>(string name = null, bool createIfNull = false)
        {
            Type type = typeof(T);
            if (_rules.TryGetValue(type, out var list))
            {
                int n = list.Count;
                for (int i = 0; i < n; i++)
                {
                    if (list[i].__name__ == name)
                    {
                        return (Rule<T>)list[i];
                    }
                }
            }

            if (!createIfNull)
            {
                return null;
            }

            return Set<T>(name);
        }

        /// <summary>
        /// Removes the matching rule if there is one, scanning from the end; a list left empty
        /// stays in the dictionary.
        /// </summary>
        public void Remove<T>(string name = null)
        {
            Type type = typeof(T);
            if (!_rules.TryGetValue(type, out var list))
            {
                return;
            }

            int n = list.Count;
            while (n-- > 0)
            {
                if (list[n].__name__ == name)
                {
                    list.RemoveAt(n);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns default, which is null for reference types, when no rule matches and autoRules
        /// is off.
        /// </summary>
        public T Resolve<T>(string name = null, ConstructOptions options = null)
        {
            Type type = typeof(T);
            if (_rules.TryGetValue(type, out var list))
            {
                int n = list.Count;
                for (int i = 0; i < n; i++)
                {
                    if (list[i].__name__ == name)
                    {
                        return ((Rule<T>)list[i]).Resolve(options);
                    }
                }
            }

            if (autoRules)
            {
                return AutoCreateRule<T>(type, name, options);
            }

            return default;
        }

        /// <summary>
        /// Failure is logged and returns default rather than throwing. On success the rule stays
        /// registered, so later calls with the same type and name reuse it and get a new instance
        /// each time.
        /// </summary>
        private T AutoCreateRule<T>(Type t, string name, ConstructOptions options)
        {
            if (IsTypeAbstract(t))
            {
                ULog.Error("抽象类或接口等类型无法自动创建规则：" + t.FullName);
                return default;
            }

            if (!HasDefaultConstructor(t))
            {
                ULog.Error("没有公开无参构造器的类无法自动创建规则：" + t.FullName);
                return default;
            }

            Rule<T> rule = Set<T>(name, options);
            rule.AsItIs();
            return rule.Resolve(options);
        }

        private void SetParent(Atomioc ioc)
        {
            if (ioc == null)
            {
                _parent = null;
                return;
            }

            if (ioc.Destroyed)
            {
                return;
            }

            _parent = ioc;
        }

        /// <summary>
        /// Drops all rules and any singletons they hold, without disposing those objects.
        /// </summary>
        protected override void OnDispose()
        {
            _rules.Clear();
        }
    }
}
