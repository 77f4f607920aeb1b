// Stands in for the service registry of Foundation.Composition in the maker's SDK, which is not
// available.
using System;
using System.Collections.Generic;
using System.Linq;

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

        public static IEnumerable<T> GetAllInstances<T>(this IServiceRegistry registry)
        {
            return registry.GetAllInstances(typeof(T)).Cast<T>();
        }

        public static bool IsRegistered<T>(this IServiceRegistry registry)
        {
            return registry.IsRegistered(typeof(T));
        }
    }
}
