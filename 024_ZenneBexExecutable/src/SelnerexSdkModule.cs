/*
 * Builds the SDK composition on top of DesktopSdkModule. The root components add product info and
 * product settings instances after the base ones. GetAdditionalSdkComponents then lazily yields
 * the product-specific pieces: the product instance, the SDK service component, analytics, GPR
 * tracking, App Center and unified service discovery. Last, it adds one reflection module per
 * assembly file pattern.
 */
using System.Collections.Generic;
using System.Linq;
using Foundation.AppCenter;
using Foundation.AuraPlatform;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Composition;
using Foundation.Sdk;
using Foundation.Sdk.Composition;
using Selnerex.Shared;
using Vpn.Client.Sdk;
using Vpn.Client.Sdk.Management;
using Vpn.Common.Sdk.Analytics;
using Vpn.Common.Sdk.Tracking.Gpr;

namespace ZenneBex.Executable
{
    internal sealed class SelnerexSdkModule : DesktopSdkModule
    {
        protected override IEnumerable<ICompositionComponent> RootComponents
        {
            get
            {
                // Append keeps every base root component first and adds the product component
                // after them.
                return base.RootComponents.Append(
                    CompositionComponent.Create(
                        x =>
                        {
                            x.RegisterInstance<IStaticProductInfo>(new SelnerexStaticProductInfo());
                            x.RegisterInstance<IProductSettings>(new SelnerexProductSettings());
                        }));
            }
        }

        protected override IEnumerable<ICompositionComponent> GetAdditionalSdkComponents(IValueProviderRegistrar valueProviderRegistrar)
        {
            yield return CompositionComponent.Create(x => x.RegisterSingleton<IProductInstance, SelnerexProductInstance>());
            yield return new SelnerexSdkServiceComponent();

            yield return new ApplicationAnalyticsComponent(new SelnerexAnalyticsInfo());
            // The GPR tracking component gets both a fixed identifier string and the registrar
            // passed into this method.
            yield return new GprTrackingComponent("mobile-elite-android", valueProviderRegistrar);
            yield return new EliteAsHotspotShieldTemporaryComponent();

            yield return new AppCenterComponent();
            yield return new Vpn.Client.Services.ServiceDiscovery.Unified.UnifiedServiceDiscoveryClientActiveComponent();
            
            yield return CompositionComponent.Create(x => x.RegisterSingleton<IAppCenterSecret, SelnerexAppCenterSecret>());

            // One ReflectionModule.All is yielded per pattern, so the two patterns below add two
            // components.
            foreach (var pattern in EnumerateTransportAssemblyPatterns())
                yield return ReflectionModule.All(pattern, "");
        }

        /// <summary>
        /// Yields two wildcard file-name patterns, one for infrastructure assemblies and one for
        /// services assemblies.
        /// </summary>
        public static IEnumerable<string> EnumerateTransportAssemblyPatterns()
        {
            yield return "Vpn.Client.Infrastructure.*.dll";
            yield return "Vpn.Client.Services.*.dll";
        }
    }
}
