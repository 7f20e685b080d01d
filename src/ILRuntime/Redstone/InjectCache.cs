/*
 * Builds and memoizes, per component type, the instance fields reachable for injection together
 * with which of them carry CompInjectAttribute. SComp.Inject and the data-reading methods index
 * the returned arrays in parallel: names[i] is fields[i].Name, and each injectAttrs entry holds an
 * index into fields. Purge empties the memo so the next lookup reflects again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ILRuntime.Redstone
{
    public static class InjectCache
    {
        /// <summary>
        /// Forces every type to be rescanned on its next GetCacheFields call.
        /// </summary>
        public static void Purge()
        {
            _cacheVault.Clear();
        }
        public static InjectFieldInfo GetCacheFields(Type t)
        {
            if (_cacheVault.ContainsKey(t))
            {
                return _cacheVault[t];
            }
            var fieldInfos = new List<FieldInfo>();

            const BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            var type = t;

            fieldInfos.AddRange(type.GetFields(bindingFlags));
            // Walks up base types, stopping before SComp itself or at the hierarchy root, so
            // private fields declared on intermediate bases are also collected.
            while (type.BaseType != null && type.BaseType != SECSLimiter.CompType)
            {
                type = type.BaseType;
                var fs = type.GetFields(bindingFlags);
                for (var i = 0; i < fs.Length; i++)
                {
                    var exists = false;
                    for (var index = 0; index < fieldInfos.Count; index++)
                    {
                        // Name match keeps only the most derived field: if B : A and both declare
                        // a private x, B's x is kept and A's is skipped.
                        if (fieldInfos[index].Name == fs[i].Name)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists)
                        fieldInfos.Add(fs[i]);
                }
            }

            var interestFields = new List<Tuple<int, CompInjectAttribute>>();
            for (var i = 0; i < fieldInfos.Count; i++)
            {
                var attrs = fieldInfos[i].GetCustomAttributes(CompInjectAttribute.Type, true);
                if (attrs.Length > 0)
                {
                    var attr = attrs[0] as CompInjectAttribute;
                    interestFields.Add(new Tuple<int, CompInjectAttribute>(i, attr));
                }
            }

            var info = new InjectFieldInfo
            {
                fields = fieldInfos.ToArray(),
                injectAttrs = interestFields.ToArray(),
                names = fieldInfos.Select(f => f.Name).ToArray()
            };
            _cacheVault.Add(t, info);
            return info;
        }

        static readonly Dictionary<Type, InjectFieldInfo> _cacheVault =
            new Dictionary<Type, InjectFieldInfo>();

        public class InjectFieldInfo
        {
            public FieldInfo[] fields;
            public string[] names;
            public Tuple<int, CompInjectAttribute>[] injectAttrs;
        }
    }
}
