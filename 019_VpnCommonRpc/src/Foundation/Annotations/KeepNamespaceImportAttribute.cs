/*
 * Records a Type on a class or struct, several times if needed. Because of Conditional("DEBUG"),
 * the compiler emits these attributes only when DEBUG is defined.
 */
using System;
using System.Diagnostics;

namespace Foundation.Annotations
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    [Conditional("DEBUG")]
    internal sealed class KeepNamespaceImportAttribute : Attribute
    {
        private readonly Type namespaceType;

        public KeepNamespaceImportAttribute(Type namespaceType)
        {
            this.namespaceType = namespaceType;
        }

        public Type NamespaceType => namespaceType;
    }
}
