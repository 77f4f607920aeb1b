// Stands in for the maker's Foundation.Common web helpers (request builder and JSON content),
// which are not available. JSON goes through the data contract serializer, so the DTOs'
// DataMember names and IsRequired flags apply.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;

namespace Foundation.Common.Web
{
    /// <summary>Builds an HTTP request step by step.</summary>
    public sealed class HttpRequestMessageBuilder
    {
        private readonly HttpRequestMessage _request;

        public HttpRequestMessageBuilder(HttpMethod method, Uri requestUri)
        {
            _request = new HttpRequestMessage(method, requestUri);
        }

        public HttpRequestMessageBuilder WithAuthorizationHeader(string scheme, string parameter)
        {
            _request.Headers.Authorization = new AuthenticationHeaderValue(scheme, parameter);
            return this;
        }

        public HttpRequestMessageBuilder WithJsonContent<TContent>(TContent content)
        {
            _request.Content = JsonContent.Create(content);
            return this;
        }

        public HttpRequestMessage Build() => _request;
    }

    /// <summary>JSON bodies through the data contract serializer.</summary>
    public static class JsonContent
    {
        public const string MediaType = "application/json";

        public static HttpContent Create<TContent>(TContent content)
        {
            return new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(content), Encoding.UTF8, MediaType);
        }

        /// <summary>
        /// Reads the body as JSON; a body that does not match the contract throws
        /// SerializationException. The body stays buffered, so it can be read again.
        /// </summary>
        public static async Task<TContent> ReadAsJsonAsync<TContent>(this HttpContent content)
        {
            await content.LoadIntoBufferAsync().ConfigureAwait(false);
            var bytes = await content.ReadAsByteArrayAsync().ConfigureAwait(false);
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<TContent>(Encoding.UTF8.GetString(bytes));
            }
            catch (Newtonsoft.Json.JsonException ex)
            {
                throw new System.Runtime.Serialization.SerializationException(ex.Message, ex);
            }
        }
    }
}
