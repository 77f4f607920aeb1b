/*
 * Method marker attribute, recorded in metadata only when DEBUG is defined.
 */
using System;
using System.Diagnostics;

namespace Foundation.Annotations
{
  [AttributeUsage(AttributeTargets.Method)]
  [Conditional("DEBUG")]
  internal sealed class InstanceInitializerAttribute : Attribute {}
}
