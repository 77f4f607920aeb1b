/*
 * Data contract for the nested "data" object. It copies the product version string and the device
 * hash into "app_version" and "device_ids"."custom" when constructed.
 */
using Foundation.Sdk;
using System.Runtime.Serialization;

namespace Vpn.Client.Services.Tracking.Kochava
{
    [DataContract]
    internal sealed class KochavaRequestData
    {
        private string _data;
        private KochavaDeviceIds _deviceIds = default!;

        /// <summary>
        /// The caller must pass a non-null instance, because this constructor dereferences it
        /// without its own check. KochavaRequest checks it before calling.
        /// </summary>
        public KochavaRequestData(IProductInstance productInstance)
        {
            AppVersion = productInstance.Version.ToString();
            DeviceIds = new KochavaDeviceIds { Custom = productInstance.DeviceHash.Value };
        }

        [DataMember(Name = "app_version")]
        public string AppVersion
        {
            get => _data;
            set => _data = value;
        }

        [DataMember(Name = "device_ids")]
        public KochavaDeviceIds DeviceIds
        {
            get => _deviceIds;
            set => _deviceIds = value;
        }
    }
}
