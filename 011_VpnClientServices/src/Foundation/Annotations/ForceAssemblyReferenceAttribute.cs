/*
 * Repeatable attribute for assemblies and classes that stores a Type, and whose constructor also
 * passes that type, through the property, to an empty static method.
 */
using System;

namespace Foundation.Annotations
{
  [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = true)]
  internal sealed class ForceAssemblyReferenceAttribute : Attribute
  {
    readonly Type forcedType;

    public ForceAssemblyReferenceAttribute(Type forcedType)
    {
      this.forcedType = forcedType;
      Dummy(this.ForcedType);
    }

    public Type ForcedType
    {
      get { return this.forcedType; }
    }

    internal static void Dummy(Type dummy) { }
  }
}
