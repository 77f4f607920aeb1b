/*
 * Marker attribute for methods. Because of Conditional("DEBUG"), its uses are kept only in DEBUG
 * builds.
 */
using System;
using System.Diagnostics;

namespace Foundation.Annotations
{
    [AttributeUsage(AttributeTargets.Method)]
    [Conditional("DEBUG")]
    internal sealed class InstanceInitializerAttribute : Attribute
    {
    }
}
