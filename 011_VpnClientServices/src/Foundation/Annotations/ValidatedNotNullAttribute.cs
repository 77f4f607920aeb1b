/*
 * Parameter marker attribute with no members, so it holds no data.
 */
using System;

namespace Foundation.Annotations
{
  [AttributeUsage(AttributeTargets.Parameter)]
  internal sealed class ValidatedNotNullAttribute : Attribute {}
}
