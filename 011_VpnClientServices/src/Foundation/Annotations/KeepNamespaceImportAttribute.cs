/*
 * Repeatable class or struct attribute that stores a Type. Because of Conditional("DEBUG"), its
 * applications, and the type references in them, are emitted only when DEBUG is defined.
 */
using System;
using System.Diagnostics;

namespace Foundation.Annotations
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
  [Conditional("DEBUG")]
  internal sealed class KeepNamespaceImportAttribute : Attribute
  {
    readonly Type namespaceType;

    public KeepNamespaceImportAttribute(Type namespaceType)
    {
      this.namespaceType = namespaceType;
    }

    public Type NamespaceType
    {
      get { return this.namespaceType; }
    }
  }
}
