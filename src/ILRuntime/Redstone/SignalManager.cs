/*
 * Keeps a per-instance registry of signal listeners, keyed by signal type, where each listener is
 * stored with an owner object. Detect adds entries, the Remove overloads filter them out, and
 * Activate calls every entry registered for the runtime type of the signal it is given. When an
 * SScene is current at construction, a repeating timer runs CheckRefObjs every 5 to drop listeners
 * whose SObject or SObjectInternal owner has been destroyed. Global is created lazily and
 * registered with ExitBin. Disposing the global instance clears the static field, so the next
 * Global read builds a new manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ILRuntime.Redstone.Bridging;

namespace ILRuntime.Redstone
{
    /// <summary>
    /// Signal管理器。注意：是类实例而不是静态类哦。
    /// 项目产品、基础框架等则建议通过全局静态属性SignalManager.Global
    /// </summary>
    public class SignalManager : SObject
    {
        /// <summary>
        /// Pairs a stored callback with its owner. Remove&lt;T&gt;(object) matches on refObj, and
        /// the periodic cleanup checks whether refObj is destroyed.
        /// </summary>
        private class DelegateWrapper
        {
            public readonly Delegate action;
            public readonly object refObj;

            public DelegateWrapper(object refObj, Delegate del)
            {
                this.refObj = refObj;
                action = del;
            }
        }

        /// <summary>
        /// Set by the Global getter and reset to null by OnDispose.
        /// </summary>
        private static SignalManager _global;

        /// <summary>
        /// 全局Signal管理器，可手动释放。
        /// </summary>
        public static SignalManager Global
        {
            get
            {
                if (_global == null)
                {
                    _global = new SignalManager();
                    ExitBin.SignUp(_global);
                }
                return _global;
            }
        }
        /// <summary>
        /// Lists keep registration order and are not checked for duplicates, so an action detected
        /// twice runs twice per Activate.
        /// </summary>
        private readonly Dictionary<Type, List<DelegateWrapper>> _listeners = new Dictionary<Type, List<DelegateWrapper>>();

        /// <summary>
        /// If no SScene is current here, no cleanup timer is set, and listeners of destroyed owners
        /// stay until they are removed explicitly.
        /// </summary>
        public SignalManager()
        {
            var scene = ILRSBridge.CurrentScene as SScene;
            if (scene != null)
            {
                scene.Time.AddInterval(this, CheckRefObjs, 5f, true);
            }
        }

        /// <summary>
        /// A null refObj is rejected and nothing is registered. Any other owner is accepted, but
        /// only SObject or SObjectInternal owners are ever auto-removed by CheckRefObjListeners.
        /// </summary>
        private void Detect(Type t, object refObj, Delegate action)
        {
            if (refObj == null)
            {
                UnityEngine.Debug.LogError("refObj不允许为空，取消Detect");
                return;
            }

            if (!(refObj is SObject) && !(refObj is SObjectInternal))
            {
                UnityEngine.Debug.Log("refObj既不继承SObject，也不继承SObjectInternal，这样不能享受资源释放保障！");
            }

            if (!_listeners.TryGetValue(t, out var list))
            {
                list = new List<DelegateWrapper>();
                _listeners.Add(t, list);
            }

            list.Add(new DelegateWrapper(refObj, action));
        }

        /// <summary>
        /// 监听一个信号对象
        /// </summary>
        /// <param name="refObj"></param>
        /// <param name="action"></param>
        /// <typeparam name="T"></typeparam>
        public void Detect<T>(object refObj, Action action) where T : Signal
        {
            // Stored as a plain Delegate; Activate later tells the parameterless form from
            // Action<T> by type tests.
            Detect(typeof(T), refObj, action);
        }

        /// <summary>
        /// 监听一个信号对象（带显式信号对象参数）
        /// </summary>
        /// <param name="refObj"></param>
        /// <param name="action"></param>
        /// <typeparam name="T"></typeparam>
        public void Detect<T>(object refObj, Action<T> action) where T : Signal
        {
            Detect(typeof(T), refObj, action);
        }

        /// <summary>
        /// Scans backward so that RemoveAt only shifts entries already checked, and every match is
        /// removed. For example, [A,B,A] with A matching is checked at indexes 2, 1 and 0 and
        /// leaves [B].
        /// </summary>
        private void Remove<T>(Func<DelegateWrapper, bool> func) where T : Signal
        {
            var t = typeof(T);

            if (!_listeners.TryGetValue(t, out var list))
                return;
            var size = list.Count;
            while (size-- > 0)
            {
                if (func(list[size]))
                {
                    list.RemoveAt(size);
                }
            }
        }

        /// <summary>
        /// 移除引用对象对该事件的监听关系
        /// </summary>
        /// <param name="refObj">事件对象</param>
        /// <typeparam name="T">信号类型</typeparam>
        public void Remove<T>(object refObj) where T : Signal
        {
            // Compares refObj by reference, removing every listener that this owner registered
            // under exactly T.
            Remove<T>(dw => dw.refObj == refObj);
        }

        /// <summary>
        /// 移除指定事件回调监听
        /// </summary>
        /// <param name="action">回调方法</param>
        /// <typeparam name="T">信号类型</typeparam>
        public void Remove<T>(Action action) where T : Signal
        {
            // Uses delegate equality (same target and method) and looks only in T's own list.
            Remove<T>(dw => Equals(dw.action, action));
        }

        /// <summary>
        /// 移除指定事件回调监听（带显式事件对象）
        /// </summary>
        /// <param name="action"></param>
        /// <typeparam name="T"></typeparam>
        public void Remove<T>(Action<T> action) where T : Signal
        {
            Remove<T>(dw => Equals(dw.action, action));
        }

        /// <summary>
        /// 发出信号
        /// </summary>
        /// <param name="info"></param>
        /// <typeparam name="T"></typeparam>
        public void Activate<T>(T info) where T : Signal
        {
            // The lookup key is the runtime type of info, not T, so listeners registered for a
            // base type are not reached when a derived instance is activated. A null info throws
            // here.
            var t = info.GetType();

            if (!_listeners.TryGetValue(t, out var list))
                return;
            // list.Count is read on each pass, so listeners added during dispatch are also called
            // in this same pass.
            for (var i = 0; i < list.Count; i++)
            {
                // Handlers that take the signal are tried first. A handler typed for the derived
                // signal, reached through a base-typed variable, is invoked dynamically.
                var listener = list[i];
                if (listener.action is Action<T> action)
                {
                    action(info);
                }
                else if (listener.action is Action plain)
                {
                    plain();
                }
                else
                {
                    listener.action.DynamicInvoke(info);
                }

                // A handler that removed itself or an earlier listener moved the rest down a slot.
                if (i >= list.Count || list[i] != listener)
                {
                    // Example: the listener at index 1 removes itself, so the old index 2 becomes
                    // index 1. Decrementing makes the next pass visit index 1 again.
                    i--;
                }
            }
        }

        /// <summary>
        /// Copies the keys first, because CheckRefObjListeners may remove dictionary entries, and
        /// that would break a live enumeration of Keys.
        /// </summary>
        private void CheckRefObjs()
        {
            var ts = _listeners.Keys.ToArray();
            for (var i = 0; i < ts.Length; i++)
            {
                if (!_listeners.TryGetValue(ts[i], out var list))
                    continue;
                CheckRefObjListeners(ts[i], list);
            }
        }

        /// <summary>
        /// Walks backward and drops null entries and entries with a destroyed owner. Owners of
        /// other types are kept. The type's key is removed as soon as its list becomes empty.
        /// </summary>
        private void CheckRefObjListeners(Type t, List<DelegateWrapper> list)
        {
            var size = list.Count;
            while (size-- > 0)
            {
                if (list[size] == null)
                {
                    list.RemoveAt(size);
                }
                else if (list[size].refObj is SObject sObj)
                {
                    if (sObj.Destroyed)
                    {
                        list.RemoveAt(size);
                    }
                }
                else if (list[size].refObj is SObjectInternal sObjInternal)
                {
                    if (sObjInternal.Destroyed)
                    {
                        list.RemoveAt(size);
                    }
                }

                if (list.Count == 0)
                {
                    _listeners.Remove(t);
                }
            }
        }

        /// <summary>
        /// Drops every listener. The static field is cleared only when this instance is the global
        /// one.
        /// </summary>
        protected override void OnDispose()
        {
            _listeners.Clear();
            if (_global == this)
            {
                _global = null;
            }
        }
    }
}
