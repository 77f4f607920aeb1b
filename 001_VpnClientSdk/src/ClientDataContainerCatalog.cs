/*
 * Opens the product's per-user and system registry containers, each under a key path built from
 * its canonical name, and exposes them as IDataContainer. Both are opened in the constructor and
 * held until Dispose.
 */
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Data.Persistence.Registry;
using Foundation.Sdk;
using System;
using System.Globalization;

namespace Vpn.Client.Sdk
{
  internal sealed class ClientDataContainerCatalog : IDataContainerCatalog, IDisposable
  {
    readonly IRegistryDataContainer m_UserDataContainer;
    readonly IRegistryDataContainer m_SystemDataContainer;

    public ClientDataContainerCatalog(IRegistryDataContainerFactory registryDataContainerFactory, IStaticProductInfo productInfo)
    {
      Check.NotNull(registryDataContainerFactory, "registryDataContainerFactory");
      Check.NotNull(productInfo, "productInfo");

      m_UserDataContainer = OpenUserDataContainer(registryDataContainerFactory, productInfo);
      m_SystemDataContainer = OpenSystemDataContainer(registryDataContainerFactory, productInfo);
    }

    public IDataContainer UserDataContainer => m_UserDataContainer;
    public IDataContainer SystemDataContainer => m_SystemDataContainer;

    /// <summary>
    /// The explicit casts throw InvalidCastException if a container returned by the factory does
    /// not implement IDisposable. The user container is disposed first.
    /// </summary>
    public void Dispose()
    {
      ((IDisposable)m_UserDataContainer).Dispose();
      ((IDisposable)m_SystemDataContainer).Dispose();
    }

    static IRegistryDataContainer OpenUserDataContainer(IRegistryDataContainerFactory factory, IStaticProductInfo productInfo)
    {
      // With a canonical name of Foo, the key ends in Foo\UserData. The invariant culture keeps
      // the formatting independent of the current locale.
      var path = string.Format(CultureInfo.InvariantCulture, "Software\\Quaderia\\{0}\\UserData", productInfo.PrimaryCanonicalName);
      return factory.Open(path);
    }

    static IRegistryDataContainer OpenSystemDataContainer(IRegistryDataContainerFactory factory, IStaticProductInfo productInfo)
    {
      var path = string.Format(CultureInfo.InvariantCulture, "Software\\Quaderia\\{0}\\SystemData", productInfo.PrimaryCanonicalName);
      // The system container is opened through SafeOpen with a true argument rather than Open,
      // which is the only difference from the user path.
      return factory.SafeOpen(path, true);
    }
  }
}
