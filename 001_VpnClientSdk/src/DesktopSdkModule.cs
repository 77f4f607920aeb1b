/*
 * Supplies the desktop root composition: one component that registers registry access, value
 * providers, the data container catalog and calendar time as singletons for derived SDK modules.
 */
using System.Collections.Generic;
using Foundation.Common.Time;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence.Registry;
using Foundation.Sdk;
using Foundation.Composition;

namespace Vpn.Client.Sdk
{
  public abstract class DesktopSdkModule : SdkModule
  {
    protected override IEnumerable<ICompositionComponent> RootComponents
    {
      get
      {
        yield return CompositionComponent.Create(x =>
        {
          x.RegisterSingleton<IRegistryDataContainerFactory, RegistryDataContainerFactory>();
          // A single ValueProviderCatalog registration serves both the catalog and registrar
          // interfaces.
          x.RegisterSingleton<IValueProviderCatalog, IValueProviderRegistrar, ValueProviderCatalog>();
          // ClientDataContainerCatalog needs the registry factory registered two lines above.
          x.RegisterSingleton<IDataContainerCatalog, ClientDataContainerCatalog>();
          x.RegisterSingleton<ICalendarTimeService, SystemCalendarTimeService>();
        });
      }
    }
  }
}
