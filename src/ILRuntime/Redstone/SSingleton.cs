/*
 * Lazily creates one instance per closed type T, refuses construction outside Ins, then calls the
 * subclass's non-public Awake through reflection. A scene-bound instance is attached to an
 * internal entity, so it is disposed along with that entity's SObjectDieTogether; a cross-scene
 * instance is handed to ExitBin instead. Disposing clears the static slot, so the next Ins builds
 * a new instance.
 */
using System;
using System.Reflection;
using ILRuntime.Redstone.Bridging;

namespace ILRuntime.Redstone
{
    public abstract class SSingleton<T> : SObject where T : SObject, new()
    {
        private static bool _ctorEnable;
        private static T _ins;

        public static T Ins
        {
            get
            {
                // The constructor stores the instance in _ins before Awake runs, so if Awake
                // throws, the instance stays registered.
                if (_ins == null)
                {
                    _ctorEnable = true;
                    try
                    {
                        T t = new T();
                        MethodInfo awake = t.GetType()
                            .GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic);
                        awake?.Invoke(t, null);
                    }
                    finally
                    {
                        _ctorEnable = false;
                    }
                }

                return _ins;
            }
        }

        protected SSingleton() : this(false)
        {
        }

        /// <summary>
        /// Fails with NotSupportedException unless Ins has opened _ctorEnable.
        /// </summary>
        protected SSingleton(bool crossScene)
        {
            if (!_ctorEnable)
            {
                throw new NotSupportedException("请勿直接new继承于SSingleton的类，而是调用它的Initialize方法");
            }

            _ins = this as T;

            if (crossScene)
            {
                ExitBin.SignUp(this);
                return;
            }

            SScene scene = (SScene)ILRSBridge.CurrentScene;
            SArea area = scene.GetOrCreateArea("{ilrs-internal}");
            const string eName = "[SingletonRoot]";
            SEntity e = area.GetEntity(eName) ?? area.AddEntity(eName);
            SObjectDieTogether sod = e.GetComp<SObjectDieTogether>() ?? e.AddComp<SObjectDieTogether>();
            sod.AddObject(this);
        }

        protected abstract void Awake();

        public virtual void Initialize(params object[] args)
        {
        }

        public override void Dispose()
        {
            Destroyed = true;
            try
            {
                OnDispose();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }

            // Only the current instance clears the slot.
            if (_ins == this)
            {
                _ins = null;
            }
        }
    }
}
