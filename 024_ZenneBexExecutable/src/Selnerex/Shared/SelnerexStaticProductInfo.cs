/*
 * Supplies three fixed identity strings, assigned once in the constructor and exposed read-only:
 * primary canonical name, tracking app name and partner API carrier ID.
 */
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Foundation.Sdk;

namespace Selnerex.Shared
{
    /// <summary>
    /// Not sealed because SelnerexProductInstance derives from it to inherit these three names.
    /// </summary>
    internal class SelnerexStaticProductInfo : IStaticProductInfo
    {
        private readonly string primaryCannonicalName;
        private readonly string trackingAppName;
        private readonly string partnerApiCarrierID;

        public SelnerexStaticProductInfo()
        {
            // Matches the single alternative canonical name "symeto" in SelnerexProductInstance.
            primaryCannonicalName = "symeto";
            trackingAppName = "selnerex-ios";
            partnerApiCarrierID = "vpn";
        }

        public string PrimaryCanonicalName => primaryCannonicalName;
        public string TrackingAppName => trackingAppName;
        public string PartnerApiCarrierID => partnerApiCarrierID;
    }
}
