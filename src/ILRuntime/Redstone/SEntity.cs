/*
 * Represents a node in a scene tree that holds components and child entities, optionally bound to
 * a Unity GameObject. An entity sits either directly in an area or under a parent entity. The root
 * of each chain supplies the scene, time, coroutine manager and fallback IOC container to all its
 * descendants. Components are created by AddComp, assembled once the entity is in an area or under
 * a parent, and driven by Update, which also recurses into enabled children. Only entities that
 * sit directly in an area register a frame loop with that area's time, and removals of components
 * and children are deferred to the next Update pass.
 */
using System;
using System.Collections.Generic;
using ILRuntime.Redstone.Bridging;
using ILRuntime.Redstone.TimeSystem;
using UnityEngine;

namespace ILRuntime.Redstone
{
    public class SEntity : SObject
    {
        /// <summary>
        /// Direct children only; Update drives them, and the InChildren lookups search them breadth
        /// first.
        /// </summary>
        private readonly List<SEntity> _children = new List<SEntity>();

        private readonly List<SComp> _comps = new List<SComp>();
        /// <summary>
        /// Arguments for components added before assembly; IntoArea consumes them and sets the
        /// field to null.
        /// </summary>
        private Dictionary<SComp, object[]> _compInitArgs = new Dictionary<SComp, object[]>();
        /// <summary>
        /// Filled during Update and emptied at the start of the next Update, so removal never
        /// changes _comps while it is being iterated.
        /// </summary>
        private readonly List<SComp> _compsToRemove = new List<SComp>();
        /// <summary>
        /// Same deferred pattern as _compsToRemove, for _children.
        /// </summary>
        private readonly List<SEntity> _childrenToRemove = new List<SEntity>();

        public string id;

        /// <summary>
        /// Set by EnableUpdate and not cleared in this class; a parent updates this entity only
        /// while it is true.
        /// </summary>
        private bool _updateEnabled;
        private TinyIoC.TinyIoCContainer _ioc;
        private GameObject _unityObject;
        private bool _cancelUpdate;
        /// <summary>
        /// Single-slot buffer reused for every name lookup and shared by all entities.
        /// </summary>
        private static readonly string[] nameCache = new string[1]; //防止GC
        /// <summary>
        /// Handle for this entity's frame loop in its area's time, released by ResetUpdateCycle.
        /// </summary>
        private ITimeHandler _updateLoop;
        /// <summary>
        /// Ensures the Unity object is looked up under the first parent only.
        /// </summary>
        private bool _unityObjectRefInitialized;

        /// <summary>
        /// True once the entity has entered an area or a parent; AddComp then assembles components
        /// immediately.
        /// </summary>
        private bool _assembled;
        /// <summary>
        /// Creates an entity that is in no area, so it cannot get components or create children
        /// until it is given a parent or an area.
        /// </summary>
        public static SEntity Empty(string id = null) => new SEntity(id, false);

        /// <summary>
        /// A non-blank id binds the Unity object registered under that id; autoAdd puts the entity
        /// into the current scene's first area.
        /// </summary>
        private SEntity(string id, bool autoAdd)
        {
            SScene scene = (SScene)ILRSBridge.CurrentScene;
            this.id = id;
            if (!string.IsNullOrWhiteSpace(this.id))
            {
                UnityObject = ILRSObjectRegistry.GetByID(this.id);
            }

            if (autoAdd)
            {
                scene.AddEntity(this);
            }
        }

        public SEntity(string id = null) : this(id, true)
        {
        }

        public SArea ParentArea { get; private set; }

        /// <summary>
        /// Walks up to the root entity, because only the root keeps a ParentArea; AddChild clears
        /// it on children. Null while the chain has no area.
        /// </summary>
        public SScene ParentScene
        {
            get
            {
                if (ParentEntity != null)
                {
                    SEntity pe = ParentEntity;
                    while (pe.ParentEntity != null)
                    {
                        pe = pe.ParentEntity;
                    }

                    return pe.ParentArea?.Scene;
                }

                return ParentArea?.Scene;
            }
        }

        /// <summary>
        /// Resolved from the root entity's area in the same way as ParentScene.
        /// </summary>
        public ILRSTime Time
        {
            get
            {
                if (ParentEntity != null)
                {
                    SEntity pe = ParentEntity;
                    while (pe.ParentEntity != null)
                    {
                        pe = pe.ParentEntity;
                    }

                    return pe.ParentArea?.Time;
                }

                return ParentArea?.Time;
            }
        }

        /// <summary>
        /// Resolved from the root entity's area in the same way as ParentScene.
        /// </summary>
        public ILRSCoroutine Coroutine
        {
            get
            {
                if (ParentEntity != null)
                {
                    SEntity pe = ParentEntity;
                    while (pe.ParentEntity != null)
                    {
                        pe = pe.ParentEntity;
                    }

                    return pe.ParentArea?.Coroutine;
                }

                return ParentArea?.Coroutine;
            }
        }

        /// <summary>
        /// Returns the nearest container up the chain: this entity's own, then each ancestor's own,
        /// then the root's area container. For example, a grandchild with no container under a
        /// parent that called IOCDependent gets that parent's child container.
        /// </summary>
        public TinyIoC.TinyIoCContainer IOC
        {
            get
            {
                if (_ioc != null)
                {
                    return _ioc;
                }

                if (ParentEntity != null)
                {
                    SEntity pe = ParentEntity;
                    TinyIoC.TinyIoCContainer ioc = pe._ioc;
                    while (ioc == null && pe.ParentEntity != null)
                    {
                        pe = pe.ParentEntity;
                        ioc = pe._ioc;
                    }

                    return ioc ?? pe.ParentArea?.IOC;
                }

                return ParentArea?.IOC;
            }
        }

        public GameObject UnityObject
        {
            get => _unityObject;
            // Keeps a two-way link: the old object's entity reference is cleared before the new
            // object is pointed at this entity. Unity's null semantics apply, so a destroyed
            // object counts as absent.
            set
            {
                if (_unityObject == value)
                {
                    return;
                }

                if (_unityObject)
                {
                    _unityObject.EntityRef(null);
                }

                _unityObject = value;
                if (_unityObject)
                {
                    _unityObject.EntityRef(this);
                }
            }
        }

        /// <summary>
        /// Setting true drops the frame loop from ParentArea; setting false registers it again if
        /// updates are enabled. A child's Update comes from its parent, which checks only
        /// _updateEnabled, so for children this flag has no effect.
        /// </summary>
        public bool CancelUpdate
        {
            get => _cancelUpdate;
            set
            {
                if (_cancelUpdate == value)
                {
                    return;
                }

                _cancelUpdate = value;
                if (_cancelUpdate)
                {
                    ResetUpdateCycle(ParentArea, null);
                }
                else
                {
                    ResetUpdateCycle(null, ParentArea);
                }
            }
        }

        public SEntity ParentEntity { get; private set; }

        /// <summary>
        /// Requires the parent to have a Unity object and this entity a non-blank id; the id is
        /// used as a name to find the object under the parent's object.
        /// </summary>
        public void UpdateUnityObjectReference()
        {
            GameObject parentObj = ParentEntity != null ? ParentEntity.UnityObject : null;
            if (parentObj && !string.IsNullOrWhiteSpace(id))
            {
                nameCache[0] = id;
                UnityObject = ILRSObjectRegistry.GetByName(parentObj, nameCache);
            }
        }

        /// <summary>
        /// Gives this entity its own child container of the inherited one, once; descendants
        /// without a container then resolve through it.
        /// </summary>
        public void IOCDependent()
        {
            const string msg = "当前SEntity：{0}属于孤儿状态，不允许独立IOC";
            if (ParentArea == null && ParentEntity == null)
            {
                throw new NotSupportedException(string.Format(msg, id));
            }

            if (_ioc == null && IOC != null)
            {
                _ioc = IOC.GetChildContainer();
            }
        }

        public SEntity AddChild(string id = null)
        {
            const string msg = "当前SEntity：{0}属于孤儿状态，不允许添加Component";
            // Checks this entity, not the child: an orphan may not create children.
            if (ParentArea == null && ParentEntity == null)
            {
                throw new NotSupportedException(string.Format(msg, this.id));
            }

            SEntity child = Empty(id);
            AddChild(child);
            return child;
        }

        /// <summary>
        /// Moves an entity under this one: it first leaves its area, its frame loop and its
        /// previous parent, so it is not left registered in the old place. Only adding itself is
        /// refused.
        /// </summary>
        public void AddChild(SEntity entity)
        {
            if (entity == this)
            {
                Debug.LogError("不能将自己添加为Child！");
                return;
            }

            // ParentArea is still read by the next line to release the frame loop, and is cleared
            // only after that.
            entity.ParentArea?.RemoveEntity(entity);
            entity.ResetUpdateCycle(entity.ParentArea, null);
            entity.ParentArea = null;
            entity.ParentEntity?._children.Remove(entity);
            _children.Add(entity);
            entity.ParentEntity = this;
            // The Unity object is looked up only on the first parenting; later moves keep the
            // existing binding.
            if (!entity._unityObjectRefInitialized)
            {
                entity.UpdateUnityObjectReference();
                entity._unityObjectRefInitialized = true;
            }

            //区域内自动组装
            entity._assembled = true;
        }

        /// <summary>
        /// A null parent is ignored, so this cannot detach an entity.
        /// </summary>
        public void SetParent(SEntity entity)
        {
            entity?.AddChild(this);
        }

        /// <summary>
        /// Returns null and logs for abstract types, types not derived from the component base, and
        /// constructor exceptions; only an orphan entity makes it throw.
        /// </summary>
        public SComp AddComp(Type t, params object[] args)
        {
            const string msg = "当前SEntity：{0}属于孤儿状态，不允许添加Component";
            if (ParentArea == null && ParentEntity == null)
            {
                throw new NotSupportedException(string.Format(msg, id));
            }

            if (t.IsAbstract || t.IsInterface)
            {
                Debug.LogError("无法实例化：" + t.FullName);
                return null;
            }

            if (!SECSLimiter.CompType.IsAssignableFrom(t))
            {
                Debug.LogError("当前类型" + t.FullName + "不是SComp的子类，不受支持！");
                return null;
            }

            SComp comp;
            try
            {
                lock (SECSLimiter.compLock)
                {
                    // The flag is raised only while the instance is created, under the shared
                    // lock, and reset in finally even if the constructor throws.
                    SECSLimiter.bypassSCompCtor = true;
                    try
                    {
                        comp = (SComp)Activator.CreateInstance(t);
                    }
                    finally
                    {
                        SECSLimiter.bypassSCompCtor = false;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }

            _comps.Add(comp);
            comp.SetParent(this);

            // An assembled entity assembles the component now; otherwise non-empty arguments are
            // kept for IntoArea, and a component without arguments is later assembled with null.
            if (_assembled)
            {
                comp.Assemble(args);
            }
            else if (args != null && args.Length > 0)
            {
                Debug.Log("not assembled");
                _compInitArgs.Add(comp, args);
            }

            return comp;
        }

        public T AddComp<T>(params object[] args) => (T)(object)AddComp(typeof(T), args);

        /// <summary>
        /// Returns the first component of type T in insertion order; a null or blank name matches
        /// any component, otherwise names must be equal. Destroyed components stay in the list
        /// until Update removes them.
        /// </summary>
        public T GetComp<T>(string name = null)
        {
            Type t = typeof(T);
            int n = _comps.Count;
            for (int i = 0; i < n; i++)
            {
                SComp comp = _comps[i];
                if (t.IsInstanceOfType(comp))
                {
                    if (string.IsNullOrWhiteSpace(name))
                    {
                        return (T)(object)comp;
                    }

                    if (comp.name == name)
                    {
                        return (T)(object)comp;
                    }
                }
            }

            return default;
        }

        public SComp GetComp(Type t, string name = null)
        {
            int n = _comps.Count;
            for (int i = 0; i < n; i++)
            {
                SComp comp = _comps[i];
                if (t.IsInstanceOfType(comp))
                {
                    if (string.IsNullOrWhiteSpace(name))
                    {
                        return comp;
                    }

                    if (comp.name == name)
                    {
                        return comp;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Searches this entity first, then each ancestor from nearest to root.
        /// </summary>
        public T GetCompInParent<T>(string name = null)
        {
            T comp = GetComp<T>(name);
            if (comp != null)
            {
                return comp;
            }

            SEntity pe = this;
            while (pe.ParentEntity != null)
            {
                pe = pe.ParentEntity;
                comp = pe.GetComp<T>(name);
                if (comp != null)
                {
                    return comp;
                }
            }

            return default;
        }

        public SComp GetCompInParent(Type t, string name = null)
        {
            SComp comp = GetComp(t, name);
            if (comp != null)
            {
                return comp;
            }

            SEntity pe = this;
            while (pe.ParentEntity != null)
            {
                pe = pe.ParentEntity;
                comp = pe.GetComp(t, name);
                if (comp != null)
                {
                    return comp;
                }
            }

            return null;
        }

        /// <summary>
        /// Breadth-first from this entity, so a match on a shallower level wins over a deeper one.
        /// </summary>
        public T GetCompInChildren<T>(string name = null)
        {
            Queue<SEntity> queue = new Queue<SEntity>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                SEntity entity = queue.Dequeue();
                T comp = entity.GetComp<T>(name);
                if (comp != null)
                {
                    return comp;
                }

                int n = entity._children.Count;
                for (int i = 0; i < n; i++)
                {
                    queue.Enqueue(entity._children[i]);
                }
            }

            return default;
        }

        public SComp GetCompInChildren(Type t, string name = null)
        {
            Queue<SEntity> queue = new Queue<SEntity>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                SEntity entity = queue.Dequeue();
                SComp comp = entity.GetComp(t, name);
                if (comp != null)
                {
                    return comp;
                }

                int n = entity._children.Count;
                for (int i = 0; i < n; i++)
                {
                    queue.Enqueue(entity._children[i]);
                }
            }

            return null;
        }

        /// <summary>
        /// All matches on this entity in insertion order; an empty array when there are none.
        /// </summary>
        public T[] GetComps<T>()
        {
            List<T> comps = new List<T>();
            Type t = typeof(T);
            int n = _comps.Count;
            for (int i = 0; i < n; i++)
            {
                SComp comp = _comps[i];
                if (t.IsInstanceOfType(comp))
                {
                    comps.Add((T)(object)comp);
                }
            }

            return comps.ToArray();
        }

        public SComp[] GetComps(Type t)
        {
            List<SComp> comps = new List<SComp>();
            int n = _comps.Count;
            for (int i = 0; i < n; i++)
            {
                SComp comp = _comps[i];
                if (t.IsInstanceOfType(comp))
                {
                    comps.Add(comp);
                }
            }

            return comps.ToArray();
        }

        /// <summary>
        /// Order is this entity's matches, then each ancestor's matches up to the root.
        /// </summary>
        public T[] GetCompsInParent<T>()
        {
            List<T> comps = new List<T>();
            comps.AddRange(GetComps<T>());
            SEntity pe = this;
            while (pe.ParentEntity != null)
            {
                pe = pe.ParentEntity;
                comps.AddRange(pe.GetComps<T>());
            }

            return comps.ToArray();
        }

        public SComp[] GetCompsInParent(Type t)
        {
            List<SComp> comps = new List<SComp>();
            comps.AddRange(GetComps(t));
            SEntity pe = this;
            while (pe.ParentEntity != null)
            {
                pe = pe.ParentEntity;
                comps.AddRange(pe.GetComps(t));
            }

            return comps.ToArray();
        }

        /// <summary>
        /// Breadth-first order, starting with this entity.
        /// </summary>
        public T[] GetCompsInChildren<T>()
        {
            List<T> comps = new List<T>();
            Queue<SEntity> queue = new Queue<SEntity>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                SEntity entity = queue.Dequeue();
                comps.AddRange(entity.GetComps<T>());
                int n = entity._children.Count;
                for (int i = 0; i < n; i++)
                {
                    queue.Enqueue(entity._children[i]);
                }
            }

            return comps.ToArray();
        }

        public SComp[] GetCompsInChildren(Type t)
        {
            List<SComp> comps = new List<SComp>();
            Queue<SEntity> queue = new Queue<SEntity>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                SEntity entity = queue.Dequeue();
                comps.AddRange(entity.GetComps(t));
                int n = entity._children.Count;
                for (int i = 0; i < n; i++)
                {
                    queue.Enqueue(entity._children[i]);
                }
            }

            return comps.ToArray();
        }

        /// <summary>
        /// Repeated calls do nothing. The loop is registered only with ParentArea, so a child
        /// relies on its parent's Update.
        /// </summary>
        public void EnableUpdate()
        {
            if (_updateEnabled)
            {
                return;
            }

            _updateEnabled = true;
            ResetUpdateCycle(null, ParentArea);
        }

        /// <summary>
        /// Removals queued by RemoveComponent, or found destroyed on the previous pass, are applied
        /// first. A component found destroyed now is skipped and taken out only on the next pass.
        /// The loop reads Count at each step, so a component added during the pass is updated in
        /// that same pass. Children follow the same pattern after all components.
        /// </summary>
        private void Update(float time)
        {
            int m = _compsToRemove.Count;
            while (m-- > 0)
            {
                SComp remove = _compsToRemove[m];
                _comps.Remove(remove);
                _compsToRemove.RemoveAt(m);
            }

            for (int i = 0; i < _comps.Count; i++)
            {
                SComp comp = _comps[i];
                if (comp.Destroyed)
                {
                    _compsToRemove.Add(comp);
                    continue;
                }

                if (!comp.updateEnabled)
                {
                    continue;
                }

                comp.Update(time);
            }

            int M = _childrenToRemove.Count;
            while (M-- > 0)
            {
                SEntity remove = _childrenToRemove[M];
                _children.Remove(remove);
                _childrenToRemove.RemoveAt(M);
            }

            for (int i = 0; i < _children.Count; i++)
            {
                SEntity entity = _children[i];
                if (entity.Destroyed)
                {
                    _childrenToRemove.Add(entity);
                    continue;
                }

                if (!entity._updateEnabled)
                {
                    continue;
                }

                entity.Update(time);
            }
        }

        /// <summary>
        /// Only queues the component; it is taken out at the start of this entity's next Update and
        /// is not disposed here.
        /// </summary>
        public void RemoveComponent(SComp sComp)
        {
            _compsToRemove.Add(sComp);
        }

        public void SetArea(SArea a)
        {
            a?.AddEntity(this);
        }

        /// <summary>
        /// Assembles every component once, using arguments stored by AddComp or null, then moves
        /// the frame loop registration from the old area to the new one.
        /// </summary>
        internal void IntoArea(SArea area)
        {
            SArea oldArea = ParentArea;
            ParentArea = area;
            if (!_assembled)
            {
                _assembled = true;
                for (int i = 0; i < _comps.Count; i++)
                {
                    SComp comp = _comps[i];
                    object[] args = _compInitArgs.ContainsKey(comp) ? _compInitArgs[comp] : null;
                    comp.Assemble(args);
                }

                _compInitArgs = null;
            }

            ResetUpdateCycle(oldArea, area);
        }

        /// <summary>
        /// Always unregisters from the old area, but registers in the new one only if updates were
        /// enabled and not cancelled.
        /// </summary>
        private void ResetUpdateCycle(SArea oldArea, SArea newArea)
        {
            oldArea?.Coroutine.Remove(this);
            oldArea?.Time.Remove(_updateLoop);
            // When updates are off or cancelled, _updateLoop keeps its old, already removed
            // handle; with a null new area it becomes null.
            if (_updateEnabled && !_cancelUpdate)
            {
                _updateLoop = newArea?.Time.AddFrameLoop(this, Update);
                if (_updateLoop is ILRSTimeHandlerBase hb)
                {
                    hb.__hidden__ = true;
                }
            }
        }

        /// <summary>
        /// Components are disposed in reverse order of addition; the Unity object's link back to
        /// this entity is cleared, but the field keeps the object.
        /// </summary>
        protected override void OnDispose()
        {
            Destroyed = true;
            int n = _comps.Count;
            while (n-- > 0)
            {
                _comps[n].Dispose();
            }

            _comps.Clear();

            ParentArea = null;

            if (_unityObject)
            {
                _unityObject.EntityRef(null);
            }
        }
    }
}
