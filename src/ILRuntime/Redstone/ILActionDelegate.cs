/*
 * Wraps Action and Func delegates of zero to six parameters in plain classes, each holding its
 * delegate in a readonly field set once by the constructor and called through Invoke. The ILAction
 * family tolerates a null delegate and does nothing, while the ILFunc family calls its delegate
 * directly, so it needs a non-null one to produce a value.
 */
using System;

namespace ILRuntime.Redstone
{
    /// <summary>
    /// The parameterless form; the generic ILAction classes below repeat the same shape with one
    /// more type parameter each, up to six.
    /// </summary>
    public class ILAction
    {
        /// <summary>
        /// Readonly, so the wrapped delegate is fixed for the wrapper's lifetime; a null passed in
        /// stays null.
        /// </summary>
        public readonly Action target;
        public ILAction(Action action)
        {
            target = action;
        }

        public void Invoke()
        {
            // The null-conditional call makes Invoke a no-op when the wrapper was built with null,
            // rather than throwing.
            target?.Invoke();
        }
    }

    public class ILAction<T0>
    {
        public readonly Action<T0> target;
        public ILAction(Action<T0> action)
        {
            target = action;
        }

        public void Invoke(T0 p0)
        {
            // Arguments are passed straight through in order; the same null check as the
            // parameterless form applies.
            target?.Invoke(p0);
        }
    }

    public class ILAction<T0, T1>
    {
        public readonly Action<T0, T1> target;
        public ILAction(Action<T0, T1> action)
        {
            target = action;
        }

        public void Invoke(T0 p0, T1 p1)
        {
            target?.Invoke(p0, p1);
        }
    }

    public class ILAction<T0, T1, T2>
    {
        public readonly Action<T0, T1, T2> target;
        public ILAction(Action<T0, T1, T2> action)
        {
            target = action;
        }

        public void Invoke(T0 p0, T1 p1, T2 p2)
        {
            target?.Invoke(p0, p1, p2);
        }
    }

    public class ILAction<T0, T1, T2, T3>
    {
        public readonly Action<T0, T1, T2, T3> target;
        public ILAction(Action<T0, T1, T2, T3> action)
        {
            target = action;
        }

        public void Invoke(T0 p0, T1 p1, T2 p2, T3 p3)
        {
            target?.Invoke(p0, p1, p2, p3);
        }
    }

    public class ILAction<T0, T1, T2, T3, T4>
    {
        public readonly Action<T0, T1, T2, T3, T4> target;
        public ILAction(Action<T0, T1, T2, T3, T4> action)
        {
            target = action;
        }

        public void Invoke(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4)
        {
            target?.Invoke(p0, p1, p2, p3, p4);
        }
    }

    public class ILAction<T0, T1, T2, T3, T4, T5>
    {
        public readonly Action<T0, T1, T2, T3, T4, T5> target;
        public ILAction(Action<T0, T1, T2, T3, T4, T5> action)
        {
            target = action;
        }

        public void Invoke(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5)
        {
            target?.Invoke(p0, p1, p2, p3, p4, p5);
        }
    }


    /// <summary>
    /// Function wrappers mirror the action wrappers, with the return type as the last type
    /// parameter, matching the order of Func.
    /// </summary>
    public class ILFunc<TRet>
    {
        public readonly Func<TRet> target;
        public ILFunc(Func<TRet> func)
        {
            target = func;
        }

        public TRet Invoke()
        {
            // No null check here: a wrapper built with a null Func throws NullReferenceException
            // on Invoke, since there is no default result to return.
            return target.Invoke();
        }
    }

    public class ILFunc<T0, TRet>
    {
        public readonly Func<T0, TRet> target;
        public ILFunc(Func<T0, TRet> func)
        {
            target = func;
        }

        public TRet Invoke(T0 p0)
        {
            // Returns whatever the delegate returns; exceptions from the delegate propagate to the
            // caller unchanged.
            return target.Invoke(p0);
        }
    }

    public class ILFunc<T0, T1, TRet>
    {
        public readonly Func<T0, T1, TRet> target;
        public ILFunc(Func<T0, T1, TRet> func)
        {
            target = func;
        }

        public TRet Invoke(T0 p0, T1 p1)
        {
            return target.Invoke(p0, p1);
        }
    }

    public class ILFunc<T0, T1, T2, TRet>
    {
        public readonly Func<T0, T1, T2, TRet> target;
        public ILFunc(Func<T0, T1, T2, TRet> func)
        {
            target = func;
        }

        public TRet Invoke(T0 p0, T1 p1, T2 p2)
        {
            return target.Invoke(p0, p1, p2);
        }
    }

    public class ILFunc<T0, T1, T2, T3, TRet>
    {
        public readonly Func<T0, T1, T2, T3, TRet> target;
        public ILFunc(Func<T0, T1, T2, T3, TRet> func)
        {
            target = func;
        }

        public TRet Invoke(T0 p0, T1 p1, T2 p2, T3 p3)
        {
            return target.Invoke(p0, p1, p2, p3);
        }
    }

    public class ILFunc<T0, T1, T2, T3, T4, TRet>
    {
        public readonly Func<T0, T1, T2, T3, T4, TRet> target;
        public ILFunc(Func<T0, T1, T2, T3, T4, TRet> func)
        {
            target = func;
        }

        public TRet Invoke(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4)
        {
            return target.Invoke(p0, p1, p2, p3, p4);
        }
    }

    /// <summary>
    /// Six-parameter form, the largest arity in this family; a delegate with more parameters has no
    /// matching wrapper here.
    /// </summary>
    public class ILFunc<T0, T1, T2, T3, T4, T5, TRet>
    {
        public readonly Func<T0, T1, T2, T3, T4, T5, TRet> target;
        public ILFunc(Func<T0, T1, T2, T3, T4, T5, TRet> func)
        {
            target = func;
        }

        public TRet Invoke(T0 p0, T1 p1, T2 p2, T3 p3, T4 p4, T5 p5)
        {
            return target.Invoke(p0, p1, p2, p3, p4, p5);
        }
    }
}
