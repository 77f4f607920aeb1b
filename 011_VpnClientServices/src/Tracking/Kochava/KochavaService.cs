/*
 * Sends a one-time install event to Kochava and remembers the outcome. TryTrackAsync skips when
 * tracking is disabled or a stored flag says an earlier attempt succeeded. Otherwise it posts the
 * serialized KochavaRequest and stores the result under the same persistence key. Because a failed
 * attempt stores false, the next call tries again. Only a stored true stops later posts.
 */
using Foundation.Annotations;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Serialization;
using Foundation.Common.Web;
using Foundation.Sdk;
using NLog;
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Vpn.Client.Services.Tracking.Kochava
{
    internal sealed class KochavaService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private static readonly Uri KochavaEndpointUri = new Uri("https://control.kochava.com/track/json");

        private readonly KochavaInfo _kochavaInfo;
        private readonly IDataContainer _dataContainer;
        private readonly IProductInstance _productInstance;

        public KochavaService(IDataContainer dataContainer, IProductInstance productInstance, KochavaInfo kochavaInfo)
        {
            _kochavaInfo = kochavaInfo;
            _dataContainer = dataContainer;
            _productInstance = productInstance;
        }

        private IDataContainer DataContainer => _dataContainer;

        private IProductInstance ProductInstance => _productInstance;

        public async Task<bool> TryTrackAsync()
        {
            if (!_kochavaInfo.IsEnabled)
            {
                return false;
            }

            // A missing key or a stored false both fall through to a new attempt.
            if (DataContainer.TryRead(Persistence.Keys.Tracking.KochavaWasTracked, out bool wasTracked) && wasTracked)
            {
                return false;
            }

            // The result is stored whether it is true or false. A failure to store it is only
            // logged, so the caller still gets the tracking result.
            bool trackResult = await TrackInternalAsync();
            try
            {
                DataContainer.Write(Persistence.Keys.Tracking.KochavaWasTracked, trackResult);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Failed to write kochava tracking data");
            }

            return trackResult;
        }

        /// <summary>
        /// Returns true only when the post succeeds with a non-empty body whose "success" field is
        /// 1. For example, {"success":1} gives true, while {"success":0}, a non-2xx status, an
        /// empty body or any exception inside the try all give false.
        /// </summary>
        private async Task<bool> TrackInternalAsync()
        {
            // The body is built before the try block, so an exception while serializing is not
            // handled by this method's catch.
            var data = GetRequestBytes();

            using var httpClient = new HttpClient();
            using var request = new HttpRequestMessage(HttpMethod.Post, KochavaEndpointUri);
            using var requestContent = new ByteArrayContent(data);
            try
            {
                // Disabling Expect: 100-continue makes the client send the body at once instead of
                // waiting for an interim server response.
                request.Headers.ExpectContinue = false;
                request.Headers.Accept.ParseAdd("application/json");
                // A User-Agent that cannot be parsed is logged, and the request is still sent
                // without it.
                if (!request.Headers.UserAgent.TryParseAdd(HttpHeaderUtility.SystemUserAgent))
                {
                    Logger.Error(CultureInfo.InvariantCulture, "Failed to append User-Agent header: {Info}", HttpHeaderUtility.SystemUserAgent);
                }

                request.Content = requestContent;
                using HttpResponseMessage response = await httpClient.SendAsync(request);

                if (!response.IsSuccessStatusCode)
                {
                    Logger.Error("kochava track failed");
                    return false;
                }

                var content = await response.Content.ReadAsStringAsync();
                if (string.IsNullOrWhiteSpace(content))
                {
                    Logger.Error("Empty response content");
                    return false;
                }

                var kochavaResponse = ObjectFormatter.FromJson<KochavaResponse>(content);

                // A null deserialization result compares as not equal to 1, so it yields false.
                return kochavaResponse?.Success == 1;
            }
            catch (Exception e)
            {
                Logger.Error(e, "kochava track failed");
                return false;
            }
        }

        /// <summary>
        /// Produces the UTF-8 JSON body from the product instance and the configured app id.
        /// </summary>
        private byte[] GetRequestBytes()
        {
            string json = ObjectFormatter.FormatToJson(
                new KochavaRequest(ProductInstance, _kochavaInfo.KochavaAppId));

            return Encoding.UTF8.GetBytes(json);
        }
    }
}
