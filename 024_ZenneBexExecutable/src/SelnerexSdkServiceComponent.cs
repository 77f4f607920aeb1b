/*
 * Registers the services the SDK side needs. These are the AuraPlatformComponent, service name and
 * path catalogs, a decorated external-link catalog, two container-scope services, and the HTTP
 * handler factory plus the auth API key and URL sources.
 */
using Foundation.Annotations;
using Foundation.AuraPlatform;
using Foundation.AuraPlatform.Auth;
using Foundation.Composition;
using Foundation.Sdk;
using ZenneBex.Executable.Services;
using ZenneBex.Executable.Services.Api;
using Selnerex.Shared;
using Vpn.Client.Sdk.Management;
using Vpn.Client.Services.Api;

namespace ZenneBex.Executable
{
    internal sealed class SelnerexSdkServiceComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            // The null check runs before any registration, so a null registrar stops the whole
            // component.
            Check.NotNull(registrar, nameof(registrar));
            registrar.AddComponent<AuraPlatformComponent>();
            registrar.RegisterSingleton<IServiceNameInfo, SelnerexServiceNameInfo>();
            registrar.RegisterSingleton<IPathCatalog, SelnerexPathCatalog>();
            registrar.RegisterSingleton<IExternalLinkCatalog, DefaultExternalLinkCatalog>();
            // This wraps the IExternalLinkCatalog mapped just above, so resolving the interface
            // yields ServiceDiscoveryExternalLinkCatalog around DefaultExternalLinkCatalog.
            registrar.RegisterSingletonDecorator<IExternalLinkCatalog, ServiceDiscoveryExternalLinkCatalog>();
            registrar.AppendToSingletonCollection<IContainerScopeService, SelnerexGlobalPropertiesAppender>();
            // ServiceDiscoveryExternalLinkCatalog is also added to the IContainerScopeService
            // collection, next to SelnerexGlobalPropertiesAppender.
            registrar.AppendToSingletonCollection<IContainerScopeService, ServiceDiscoveryExternalLinkCatalog>();

            registrar.RegisterSingleton<IHttpMessageHandlerFactory, HttpMessageHandlerFactory>();
            registrar.RegisterSingleton<IAuthApiKeyProvider, AuthApiKeyProvider>();
            registrar.RegisterSingleton<IAuthApiUrlsSource, AuthApiUrlsSource>();
        }
    }
}
