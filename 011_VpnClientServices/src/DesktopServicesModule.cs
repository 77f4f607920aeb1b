/*
 * Adds one desktop-specific registration on top of the shared services module: the connection
 * service is registered as a singleton decorator, with the current-location interface passed as an
 * additional interface to forward.
 */
using Foundation.Composition;

using Prism.Ioc;

using Vpn.Client.Infrastructure.Extensions;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Location;

namespace Vpn.Client.Services
{
  [Module(Name = "ClientExecutableServicesModule", StartupMode = StartupMode.Eager)]
  public class DesktopServicesModule : ServicesModule
  {
    public override void RegisterAdditionalTypes(IContainerRegistry containerRegistry)
    {
      containerRegistry.RegisterSingletonDecorator<IConnectionService, CurrentLocationService>(
        additionalInterfacesToForward: new[] { typeof(ICurrentLocationService) });
    }
  }
}
