// Stands in for the module attribute of Foundation.Composition in the maker's SDK, which is not
// available: the name a module is known by and when it starts.
using System;

namespace Foundation.Composition
{
    public enum StartupMode
    {
        /// <summary>Loaded when the application starts.</summary>
        Eager,

        /// <summary>Loaded when first asked for.</summary>
        OnDemand
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModuleAttribute : Attribute
    {
        public string Name { get; set; }

        public StartupMode StartupMode { get; set; } = StartupMode.Eager;
    }
}
