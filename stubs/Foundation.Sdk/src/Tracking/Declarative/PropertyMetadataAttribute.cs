// Stands in for the declarative meta events of Foundation.Tracking.Declarative in the maker's SDK,
// which are not available: the name under which a property of a meta event is tracked.
using System;

namespace Foundation.Tracking.Declarative
{
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public sealed class PropertyMetadataAttribute : Attribute
    {
        public PropertyMetadataAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }

        /// <summary>The name of the tracked property.</summary>
        public string PropertyName { get; }
    }
}
