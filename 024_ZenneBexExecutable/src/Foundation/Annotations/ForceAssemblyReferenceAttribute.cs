using System;

namespace Foundation.Annotations
{
    /// <summary>
    /// AllowMultiple lets one assembly or class force several types.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = true)]
    sealed class ForceAssemblyReferenceAttribute : Attribute
    {
        private readonly Type forced_type_;

        /// <summary>
        /// Creates a new attribute instance.
        /// </summary>
        /// <param name="forcedType">The type that is needed when the assembly using
        /// the annotation is compiled.</param>
        public ForceAssemblyReferenceAttribute(Type forcedType)
        {
            forced_type_   = forcedType;
            ForceReference(ForcedType);
        }

        /// <summary>
        /// Type reference forced by the attribute.
        /// </summary>
        public Type ForcedType { get { return forced_type_; } }

        /// <summary>
        /// Empty on purpose: the constructor's call passes the type to it, so the type is
        /// referenced wherever the attribute is built.
        /// </summary>
        internal static void ForceReference(Type dummy)
        {
        }
    }
}
