/*
 * Data contract for the top-level JSON body posted to Kochava. The constructor validates its
 * inputs and builds the nested data from the product instance. Serialized, it takes the shape
 * {"kochava_app_id": id, "action": "event", "data": {...}}. KochavaService creates one per attempt
 * and serializes it to UTF-8 bytes.
 */
using Foundation.Annotations;
using Foundation.Sdk;
using System.Runtime.Serialization;

namespace Vpn.Client.Services.Tracking.Kochava
{
    [DataContract]
    internal sealed class KochavaRequest
    {
        private readonly string _kochavaAppId;
        private KochavaRequestData _data;

        public KochavaRequest(IProductInstance productInstance, string kochavaAppId)
        {
            Check.NotNull(productInstance, nameof(productInstance));
            Check.NotEmpty(kochavaAppId, nameof(kochavaAppId));

            _kochavaAppId = kochavaAppId;
            Data = new KochavaRequestData(productInstance);
        }

        [DataMember(Name = "kochava_app_id")]
        public string KochavaAppId => _kochavaAppId;

        /// <summary>
        /// Constant for every request, so each post is reported as an event.
        /// </summary>
        [DataMember(Name = "action")]
        public string Action => "event";

        [DataMember(Name = "data")]
        public KochavaRequestData Data
        {
            get => _data;
            set => _data = value;
        }
    }
}
