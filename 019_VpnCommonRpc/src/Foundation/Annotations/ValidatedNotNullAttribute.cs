/*
 * Marker attribute for parameters. It has no members and no behavior of its own.
 */
using System;

namespace Foundation.Annotations
{
    [AttributeUsage(AttributeTargets.Parameter)]
    internal sealed class ValidatedNotNullAttribute : Attribute
    {
    }
}
