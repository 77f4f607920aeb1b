// Stands in for the JSON helpers of Foundation.Common.Data in the maker's SDK, which are not available.
using Newtonsoft.Json;

namespace Foundation.Common.Data
{
    public static class JsonExtensions
    {
        public static string ToJson(this object value, bool indented, bool ignoreNullValues)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings
            {
                Formatting = indented ? Formatting.Indented : Formatting.None,
                NullValueHandling = ignoreNullValues ? NullValueHandling.Ignore : NullValueHandling.Include
            });
        }
    }
}
