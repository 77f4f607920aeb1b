/*
 * Registers a singleton decorator around IProductInstance. The decorator wraps the existing
 * product instance and forwards every member unchanged except PackageId. PackageId is replaced by
 * a fixed package identifier whenever the wrapped instance's channel value is "Elite".
 */
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Composition;
using Foundation.Sdk;

namespace ZenneBex.Executable
{
    internal sealed class EliteAsHotspotShieldTemporaryComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));

            // The decorator takes the IProductInstance it wraps as its single constructor
            // argument.
            registrar.RegisterSingletonDecorator<IProductInstance, ProductInstance>();
        }

        private sealed class ProductInstance : IProductInstance
        {
            private readonly IProductInstance productInstance;

            public ProductInstance(IProductInstance d)
            {
                Check.NotNull(d, nameof(d));

                productInstance = d;
            }

            public string PackageId
            {
                get
                {
                    // Channel is read on every access, so the result follows the channel's value
                    // at that moment. The comparison is ordinal and case-sensitive. Any other
                    // value, including empty, falls through to the wrapped PackageId.
                    if (Channel.Value == "Elite")
                    {
                        return "com.hotspotshield.client.executable.win.symeto";
                    }

                    return productInstance.PackageId;
                }
            }

            /// <summary>
            /// These members delegate straight to the wrapped instance, including Channel, which
            /// the PackageId check above reads.
            /// </summary>
            public string PrimaryCanonicalName => productInstance.PrimaryCanonicalName;
            public string TrackingAppName => productInstance.TrackingAppName;
            public string FullImageName => productInstance.FullImageName;
            public string DisplayName => productInstance.DisplayName;
            public System.Collections.Generic.ICollection<string> AlternativeCanonicalNames => productInstance.AlternativeCanonicalNames;
            public string Brand => productInstance.Brand;
            public System.Version Version => productInstance.Version;
            public int Release => productInstance.Release;
            public IValueProvider<string> Channel => productInstance.Channel;
            public IValueProvider<string> ServiceDiscoveryChannel => productInstance.ServiceDiscoveryChannel;
            public IValueProvider<string> Tag => productInstance.Tag;
            public IValueProvider<string> DeviceHash => productInstance.DeviceHash;
            public string PartnerApiCarrierID => productInstance.PartnerApiCarrierID;
        }
    }
}
