/*
 * Builds the product identity from fixed strings plus values read once in the constructor. These
 * are the running process's main module path, version and release from the entry assembly, a
 * release channel from the system data container, and a device hash provider. The primary
 * canonical name, tracking app name and carrier ID come from the base class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Extensions;
using Foundation.Common.Security.Instance;
using Foundation.Sdk;

namespace Selnerex.Shared
{
    internal sealed class SelnerexProductInstance : SelnerexStaticProductInfo, IProductInstance
    {
        private readonly String fullImageName;
        private readonly String displayName;
        private readonly ICollection<String> alternativeCanonicalNames;
        private readonly String brand;
        private readonly Version version;
        private readonly int release;
        private readonly String packageId;
        private readonly IValueProvider<String> channel;
        private readonly IValueProvider<string> ldpChannel;
        private readonly IValueProvider<String> tag;
        private readonly IValueProvider<String> deviceHash;

        private static String CreateChannel(IDataContainerCatalog d)
        {
            // Reads the "release.channel" entry of the system data container, passing string.Empty
            // as the default value.
            return DataContainerExtensions.CreateValuable(d.SystemDataContainer, "release.channel", string.Empty).Value;
        }

        public SelnerexProductInstance(IDataContainerCatalog dataContainerCatalog)
        {
            Check.NotNull(dataContainerCatalog, nameof(dataContainerCatalog));

            Assembly entryAssembly = Assembly.GetEntryAssembly();

            // MainModule can be null, in which case the image name becomes an empty string.
            fullImageName = Process.GetCurrentProcess().MainModule?.FileName ?? String.Empty;
            displayName = "SymeTo";
            alternativeCanonicalNames = Array.AsReadOnly(new[] {"symeto"});
            brand = "selnerex";
            packageId = "com.symeto.client.executable.win.symeto";

            version = entryAssembly.GetProductVersionShort();
            release = entryAssembly.GetProductRelease();
            // The channel string is read here once and wrapped in a value provider, so Channel
            // reflects the stored value at construction time.
            channel = ValueProvider.Create(CreateChannel(dataContainerCatalog));
            // Service discovery channel and tag are always empty strings.
            ldpChannel = ValueProvider.Create(string.Empty);
            tag = ValueProvider.Create(string.Empty);
            // The device hash provider is keyed "vpn" and takes its version provider from the same
            // system data container.
            deviceHash = InstanceIdFactory.CreateValueProvider("vpn", InstanceIdVersionFactory.CreateVersionProvider(dataContainerCatalog.SystemDataContainer), true);
        }

        public string FullImageName => fullImageName;
        public string DisplayName => displayName;
        public ICollection<string> AlternativeCanonicalNames => alternativeCanonicalNames;
        public string Brand => brand;
        public Version Version => version;
        public int Release => release;
        public string PackageId => packageId;
        public IValueProvider<string> Channel => channel;
        public IValueProvider<string> ServiceDiscoveryChannel => ldpChannel;
        public IValueProvider<string> Tag => tag;
        public IValueProvider<string> DeviceHash => deviceHash;
    }
}
