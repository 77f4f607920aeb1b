// Stands in for the serialization helpers of Foundation.Common.Serialization in the maker's SDK,
// which are not available: the JSON form of an object.
using Newtonsoft.Json;

namespace Foundation.Common.Serialization
{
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
