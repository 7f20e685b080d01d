/*
 * Marks a field for SComp.Inject to fill from the entity's IOC container, by Name when it is
 * non-blank, otherwise by field type.
 */
using System;

namespace ILRuntime.Redstone
{

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class CompInjectAttribute : Attribute
    {
        public static Type Type { get; } = typeof(CompInjectAttribute);
        
        public bool EnableReflectionCache { get; set; }

        public string Name { get; set; }

        public CompInjectAttribute()
        {
        }
    }
}
