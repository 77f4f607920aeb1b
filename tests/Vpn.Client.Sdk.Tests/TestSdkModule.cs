using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence.Registry;
using Foundation.Composition;
using Foundation.Sdk;
using Vpn.Client.Sdk.Management;

namespace Vpn.Client.Sdk.Tests
{
    /// <summary>
    /// The desktop SDK module as a product's module derives it, over a data folder of the test's and
    /// a service launcher that finds the VPN service stand-in running. The other test projects link
    /// this file, so that their services get what only the SDK registers from the SDK registry.
    /// </summary>
    public sealed class TestSdkModule : DesktopSdkModule
    {
        private const string Name = "SdkModuleTests";

        private readonly Func<IValueProviderRegistrar, ICompositionComponent> _productComponent;

        /// <param name="productComponent">What the product adds to the SDK, as its own module does.</param>
        public TestSdkModule(Func<IValueProviderRegistrar, ICompositionComponent> productComponent = null)
        {
            _productComponent = productComponent;
        }

        protected override IEnumerable<ICompositionComponent> RootComponents =>
            base.RootComponents.Append(CompositionComponent.Create(x =>
            {
                // The user's data is kept in a folder of the test's, not of the user's.
                x.RegisterInstance<IRegistryDataContainerFactory>(new RegistryDataContainerFactory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "VpnClientSdkTests", Guid.NewGuid().ToString("N"))).FullName));
                x.RegisterInstance<IStaticProductInfo>(new Product());
                x.RegisterInstance<IProductSettings>(new Product());
            }));

        protected override IEnumerable<ICompositionComponent> GetAdditionalSdkComponents(IValueProviderRegistrar valueProviderRegistrar)
        {
            yield return CompositionComponent.Create(x =>
            {
                x.RegisterInstance<IProductInstance>(new Product());
                x.RegisterInstance<IServiceNameInfo>(new Product());
                // The Windows service manager is not here (Mono has no Windows identity); the
                // stand-in service runs already, so the launcher has nothing to start.
                x.RegisterInstance<IServiceLauncher>(Launcher);
            });
            if (_productComponent != null)
            {
                yield return _productComponent(valueProviderRegistrar);
            }
        }

        public RunningServiceLauncher Launcher { get; } = new RunningServiceLauncher();

        public sealed class RunningServiceLauncher : IServiceLauncher
        {
            public bool Stopped { get; private set; }

            public Task<bool> Launch() => Task.FromResult(true);

            public bool Stop() => Stopped = true;
        }

        private sealed class Product : IProductInstance, IProductSettings, IServiceNameInfo
        {
            public string PrimaryCanonicalName => Name;

            public string TrackingAppName => "test";

            public string PartnerApiCarrierID => "test";

            public string FullImageName => Name;

            public string DisplayName => Name;

            public ICollection<string> AlternativeCanonicalNames { get; } = new List<string>();

            public string Brand => "test";

            public Version Version { get; } = new Version(1, 0, 0, 0);

            public int Release => 0;

            public string PackageId => "test";

            public IValueProvider<string> Channel { get; } = Valuable.CreateReadOnly("test");

            public IValueProvider<string> ServiceDiscoveryChannel { get; } = Valuable.CreateReadOnly("test");

            public IValueProvider<string> Tag { get; } = Valuable.CreateReadOnly(string.Empty);

            public IValueProvider<string> DeviceHash { get; } = Valuable.CreateReadOnly("test");

            public string DefaultVirtualLocationCode => "tr";

            public string ServiceName => Name;

            public string ServiceExecutableName => Name;
        }
    }
}
