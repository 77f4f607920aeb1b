using System;

namespace Foundation.Annotations
{
    /// <summary>
    /// Indicator that a parameter is validated as not-null.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    sealed class ValidatedNotNullAttribute : Attribute
    {
    }
}
