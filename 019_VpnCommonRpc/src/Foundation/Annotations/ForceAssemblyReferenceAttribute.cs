/*
 * An attribute for assemblies or classes, allowed several times, that stores the Type given to its
 * constructor. Naming a type in an attribute argument makes the compiled assembly reference that
 * type's assembly.
 */
using System;

namespace Foundation.Annotations
{
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = true)]
    internal sealed class ForceAssemblyReferenceAttribute : Attribute
    {
        private readonly Type forcedType;

        public ForceAssemblyReferenceAttribute(Type forcedType)
        {
            this.forcedType = forcedType;
            // Touch does nothing with its argument, so this call has no runtime effect.
            Touch(ForcedType);
        }

        public Type ForcedType => forcedType;

        internal static void Touch(Type dummy)
        {
            // This method is intentionally empty
        }
    }
}
