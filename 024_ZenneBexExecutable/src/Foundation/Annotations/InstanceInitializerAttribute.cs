/*
 * Marker attribute for methods, recorded only when DEBUG is defined.
 */
using System;
using System.Diagnostics;

namespace Foundation.Annotations
{
    [Conditional("DEBUG")]
    [AttributeUsage(AttributeTargets.Method)]
    sealed class InstanceInitializerAttribute : Attribute
    {
    }
}
