// Stands in for the composition registrar of Foundation.Composition in the maker's SDK, which is
// not available.
using System;
using System.Collections.Generic;

namespace Foundation.Composition
{
    /// <summary>
    /// Registers services into the container that is being built.
    /// </summary>
    public interface ICompositionRegistrar
    {
        /// <summary>
        /// One instance of the implementation serves every listed service type.
        /// </summary>
        ICompositionRegistrar RegisterSingleton(IEnumerable<Type> serviceTypes, Type implementationType);

        ICompositionRegistrar RegisterTransient(Type serviceType, Type implementationType);

        ICompositionRegistrar RegisterInstance(IEnumerable<Type> serviceTypes, object instance);

        /// <summary>
        /// The decorator is built with the service registered so far as its inner service.
        /// </summary>
        ICompositionRegistrar RegisterSingletonDecorator(Type serviceType, Type decoratorType);

        ICompositionRegistrar AppendToSingletonCollection(Type serviceType, Type implementationType);

        ICompositionRegistrar AppendInstanceToCollection(Type serviceType, object instance);

        ICompositionRegistrar AddComponent(ICompositionComponent component);

        /// <summary>
        /// Adds a component of the type unless one of that type was added before.
        /// </summary>
        ICompositionRegistrar AddComponent(Type componentType);
    }

    public static class CompositionRegistrarExtensions
    {
        public static ICompositionRegistrar RegisterSingleton<TService, TImplementation>(this ICompositionRegistrar registrar)
            where TService : class
            where TImplementation : class, TService
        {
            return registrar.RegisterSingleton(new[] { typeof(TService) }, typeof(TImplementation));
        }

        public static ICompositionRegistrar RegisterSingleton<TService1, TService2, TImplementation>(this ICompositionRegistrar registrar)
            where TService1 : class
            where TService2 : class
            where TImplementation : class, TService1, TService2
        {
            return registrar.RegisterSingleton(new[] { typeof(TService1), typeof(TService2) }, typeof(TImplementation));
        }

        public static ICompositionRegistrar RegisterSingleton<TImplementation>(this ICompositionRegistrar registrar)
            where TImplementation : class
        {
            return registrar.RegisterSingleton(new[] { typeof(TImplementation) }, typeof(TImplementation));
        }

        public static ICompositionRegistrar RegisterSingleton(this ICompositionRegistrar registrar, Type serviceType, Type implementationType)
        {
            return registrar.RegisterSingleton(new[] { serviceType }, implementationType);
        }

        public static ICompositionRegistrar RegisterTransient<TService, TImplementation>(this ICompositionRegistrar registrar)
            where TService : class
            where TImplementation : class, TService
        {
            return registrar.RegisterTransient(typeof(TService), typeof(TImplementation));
        }

        public static ICompositionRegistrar RegisterInstance<TService>(this ICompositionRegistrar registrar, TService instance)
            where TService : class
        {
            return registrar.RegisterInstance(new[] { typeof(TService) }, instance);
        }

        public static ICompositionRegistrar RegisterSingletonDecorator<TService, TDecorator>(this ICompositionRegistrar registrar)
            where TService : class
            where TDecorator : class, TService
        {
            return registrar.RegisterSingletonDecorator(typeof(TService), typeof(TDecorator));
        }

        public static ICompositionRegistrar AppendToSingletonCollection<TService, TImplementation>(this ICompositionRegistrar registrar)
            where TService : class
            where TImplementation : class, TService
        {
            return registrar.AppendToSingletonCollection(typeof(TService), typeof(TImplementation));
        }

        public static ICompositionRegistrar AppendToSingletonCollection<TService>(this ICompositionRegistrar registrar, Type implementationType)
            where TService : class
        {
            return registrar.AppendToSingletonCollection(typeof(TService), implementationType);
        }

        public static ICompositionRegistrar AppendToSingletonCollection<TService>(this ICompositionRegistrar registrar, TService instance)
            where TService : class
        {
            return registrar.AppendInstanceToCollection(typeof(TService), instance);
        }

        public static ICompositionRegistrar AddComponent<TComponent>(this ICompositionRegistrar registrar)
            where TComponent : ICompositionComponent, new()
        {
            return registrar.AddComponent(typeof(TComponent));
        }
    }
}
