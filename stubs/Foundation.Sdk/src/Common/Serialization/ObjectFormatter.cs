// Stands in for the serialization helpers of Foundation.Common.Serialization in the maker's SDK,
// which are not available: a bag of named values and the JSON form of an object.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Foundation.Common.Serialization
{
    /// <summary>Named values of any type, written to JSON as one object.</summary>
    public sealed class DynamicBag : Dictionary<string, object>
    {
        public DynamicBag()
            : base(StringComparer.Ordinal)
        {
        }
    }

    public static class ObjectFormatter
    {
        public static string FormatToJson(this object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
