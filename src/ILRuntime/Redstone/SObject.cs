/*
 * Base for runtime objects: gives each object a fresh instance id and a Dispose that marks it
 * destroyed and then runs OnDispose.
 */
using UnityEngine;

namespace ILRuntime.Redstone
{
    public abstract class SObject
    {
        public int __instanceId__ = SECSLimiter.GetInstanceID();

        /// <summary>
        /// 销毁并清理相关资源
        /// </summary>
        public bool Destroyed { get; protected set; }

        /// <summary>
        /// Exceptions from OnDispose are logged, not rethrown.
        /// </summary>
        public virtual void Dispose()
        {
            Destroyed = true;
            try
            {
                OnDispose();
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }

        protected abstract void OnDispose();
    }
}
