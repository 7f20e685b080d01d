/*
 * Base class for components attached to an SEntity, which reach the entity's Unity object, time,
 * coroutines, IOC container and sibling components through forwarding members. Direct construction
 * throws unless SECSLimiter.bypassSCompCtor is set, and SetParent binds the entity only once.
 * Assemble then runs Inject, which fills fields marked with CompInjectAttribute from the IOC
 * container and afterwards overwrites matching fields from an SECSData component on the Unity
 * object, before calling Awake with the creation arguments. InjectCache supplies the reflected
 * field lists for both steps.
 */
using System;
namespace ILRuntime.Redstone
{
    public abstract class SComp : SObject
    {
        public string name;
        public bool updateEnabled;
        
        private SEntity _entity;

        private bool _assembled;

        private SSimpleData _cachedSimpleData;
        
        protected SComp()
        {
            // Instances are only allowed while the static bypass flag is on; otherwise the
            // constructor throws and directs callers to Entity.AddComp<T>().
            if (!SECSLimiter.bypassSCompCtor)
            {
                throw new System.InvalidOperationException("不能使用 new " + this.GetType().Name + "() 来创建一个新的SComp，请使用Entity.AddComp<T>()方法！");
            }
        }

        public SEntity Entity
        {
            get { return _entity; }
        }

        public UnityEngine.GameObject UnityObject
        {
            get => _entity?.UnityObject;
        }

        public ILRSTime Time
        {
            get => _entity?.Time;
        }

        public ILRSCoroutine Coroutine
        {
            // Unlike UnityObject and Time, this and IOC dereference the entity directly, so they
            // require SetParent to have been called.
            get { return _entity.Coroutine; }
        }

        public TinyIoC.TinyIoCContainer IOC => this._entity.IOC;

        public void EnableUpdate()
        {
            // The flag is set even when there is no entity yet.
            this.Entity?.EnableUpdate();
            this.updateEnabled = true;
        }

        public void SetParent(SEntity e)
        {
            if(_entity != null)
                throw new NotSupportedException("当前Component已经属于一个Entity，不能重复设置！");
            this._entity = e;
        }

        public void Assemble(object[] args)
        {
            // Guards against a second call: Inject and Awake run at most once per component.
            if (this._assembled) return;
            this._assembled = true;
            this.Inject();
            this.Awake(args);
        }

        protected virtual void Inject()
        {
            var type = this.GetType();
            var ifi = InjectCache.GetCacheFields(type);
            for (var i = 0; i < ifi.injectAttrs.Length; i++)
            {
                var item = ifi.injectAttrs[i];
                var field = ifi.fields[item.Item1];
                var attr = item.Item2;
                // A blank Name resolves by field type alone; otherwise by type and registered
                // name. A null result leaves the field's existing value.
                var o = string.IsNullOrWhiteSpace(attr.Name) ? _entity.IOC.Resolve(field.FieldType) : _entity.IOC.Resolve(field.FieldType, attr.Name);
                if (o != null)
                {
                    field.SetValue(this, o);
                }
            }

            // Runs after IOC resolution, so a field both injected and present in the data ends up
            // with the data value when that value is non-null.
            SECSData data = Entity?.UnityObject?.GetComponent<SECSData>();

            ReadDataFromUnityObject(type, ifi, data);
        }

        void ReadDataFromUnityObject(Type t, InjectCache.InjectFieldInfo ifi, SECSData dataComp)
        {
            // Uses Unity's object truth test, so a missing or destroyed SECSData component returns
            // without reading.
            if (!dataComp) return;
            // Data is keyed by the component's full type name and its name field.
            var data = dataComp.GetData(t.FullName, name);
            if (data == null) return;
            data.CheckFieldNames(ifi.names);
            // Matches each stored entry against every reflected field by name; entries with no
            // matching field, or with no non-null cached value, change nothing.
            for (var j = 0; j < data.fields.Length; j++)
            {
                for (int i = 0; i < ifi.names.Length; i++)
                {
                    var targetFieldName = ifi.names[i];
                    if (targetFieldName == data.fields[j].fieldName)
                    {
                        var targetField = ifi.fields[i];
                        var fvalue = data.FieldCache.ContainsKey(targetFieldName)
                            ? data.FieldCache[targetFieldName]
                            : null;
                        if (fvalue != null)
                        {
                            targetField.SetValue(this, fvalue);
                        }
                    }
                }
            }
        }

        protected virtual void Awake(object[] args)
        {

        }

        public virtual void Update(float t)
        {

        }

        protected override void OnDispose()
        {
            // Skips removal when there is no entity or it is already destroyed.
            if (this._entity != null && !this._entity.Destroyed)
            {
                this._entity.RemoveComponent(this);
            }
        }
        
        public object GetSimpleData(string key)
        {
            // The SSimpleData lookup is cached once found; while none is found, each call looks
            // again.
            if (_cachedSimpleData == null && Entity != null && Entity.UnityObject)
                _cachedSimpleData = Entity.UnityObject.GetComponent<SSimpleData>();
            if (_cachedSimpleData == null)
                return null;
            return _cachedSimpleData.GetValue(key);
        }

        /// <summary>
        /// 【不推荐】从Unity的可视化配置组件上读取数据到当前脚本中。
        /// </summary>
        /// <param name="dataComp"></param>
        public void ReadDataFromUnity(SECSData dataComp)
        {
            var type = this.GetType();
            var ifi = InjectCache.GetCacheFields(type);

            ReadDataFromUnityObject(type, ifi, dataComp);
        }

        /// <summary>
        /// 【不推荐】从UnityObject上读取SECSData数据并覆盖原有的绑定。
        /// 默认情况下，你不需要手动调用此方法。
        /// 组件注入过程中，会自动读取UnityObject上的数据；
        /// 因此，除非你要绑定新的SECSData组件，否则不需要调用这个方法。
        /// </summary>
        public void ReadDataFromUnityObject()
        {
            var type = this.GetType();
            var ifi = InjectCache.GetCacheFields(type);
            var data = this.Entity?.UnityObject?.GetComponent<SECSData>();
            this.ReadDataFromUnityObject(type, ifi, data);
        }
        
        
        /// <summary>
        /// Component lookups forward to the entity; with no entity they return null or default,
        /// except GetCompInChildren(Type), which dereferences the entity directly.
        /// </summary>
        public SComp AddComp(Type t, params object[] args)
        {
            return _entity?.AddComp(t, args);
        }

        public T AddComp<T>(params object[] args)
        {
            if (_entity == null)
                return default;
            return _entity.AddComp<T>(args);
        }

        public T GetComp<T>(string name = null)
        {
            if (_entity == null)
                return default;
            return _entity.GetComp<T>(name);
        }

        public SComp GetComp(Type t, string name = null)
        {
            return _entity?.GetComp(t, name);
        }

        public T GetCompInParent<T>(string name = null)
        {
            if (_entity == null)
                return default;
            return _entity.GetCompInParent<T>(name);
        }

        public SComp GetCompInParent(Type t, string name = null)
        {
            return _entity?.GetCompInParent(t, name);
        }

        public T GetCompInChildren<T>(string name = null)
        {
            if (_entity == null)
                return default;
            return _entity.GetCompInChildren<T>(name);
        }

        public SComp GetCompInChildren(Type t, string name = null)
        {
            return _entity.GetCompInChildren(t, name);
        }


        public T[] GetComps<T>()
        {
            return _entity?.GetComps<T>();
        }

        public SComp[] GetComps(Type t)
        {
            return _entity?.GetComps(t);
        }

        public T[] GetCompsInParent<T>()
        {
            return _entity?.GetCompsInParent<T>();
        }

        public SComp[] GetCompsInParent(Type t)
        {
            return _entity?.GetCompsInParent(t);
        }

        public T[] GetCompsInChildren<T>()
        {
            return _entity?.GetCompsInChildren<T>();
        }

        public SComp[] GetCompsInChildren(Type t)
        {
            return _entity?.GetCompsInChildren(t);
        }
        
    }

    public static class SECSLimiter
    {

        static int _instanceID = 0;
        static object _idLock=new object();

        /// <summary>
        /// InjectCache stops its base-type walk at this type.
        /// </summary>
        public static System.Type CompType { get; } = typeof(SComp);

        /// <summary>
        /// Must be true for any SComp constructor to succeed.
        /// </summary>
        public static bool bypassSCompCtor;

        /// <summary>
        /// Returns sequential ids starting at 0 under a lock, so concurrent callers each get a
        /// distinct value.
        /// </summary>
        public static int GetInstanceID()
        {
            lock (_idLock)
            {
                return _instanceID++;
            }
        }
        
        public static object compLock = new object();
    }
    
    
    
    

}
