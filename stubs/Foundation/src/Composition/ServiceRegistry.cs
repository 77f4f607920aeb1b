// Stands in for the service registry of Foundation.Composition in the maker's SDK, which is not
// available.
using System;
using System.Collections.Generic;

namespace Foundation.Composition
{
    /// <summary>
    /// Resolves the services that the components registered.
    /// </summary>
    public interface IServiceRegistry
    {
        IEnumerable<object> GetAllInstances(Type serviceType);

        object GetInstance(Type serviceType);

        bool IsRegistered(Type serviceType);
    }

    public static class ServiceRegistryExtensions
    {
        public static T GetInstance<T>(this IServiceRegistry registry)
        {
            return (T)registry.GetInstance(typeof(T));
        }
    }
}
