using System;
using System.Diagnostics;

namespace Foundation.Annotations
{
    /// <summary>
    /// Conditional on DEBUG, so other builds never carry these markers in metadata.
    /// </summary>
    [Conditional("DEBUG")]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct,
                    AllowMultiple = true)]
    sealed class KeepNamespaceImportAttribute : Attribute
    {
        private readonly Type namespace_type_;

        /// <summary>
        /// Creates a new attribute instance.
        /// </summary>
        public KeepNamespaceImportAttribute(Type namespaceType)
        {
            // Stored only so the type stays referenced through the import.
            namespace_type_ = namespaceType;
        }

        /// <summary>
        /// Type of the namespace that will be preserved by the namespace cleanup.
        /// </summary>
        public Type NamespaceType { get { return namespace_type_; } }
    }
}
