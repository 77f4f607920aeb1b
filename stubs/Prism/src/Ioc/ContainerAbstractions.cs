// Stands in for Prism (Prism.Ioc), which the package registry does not serve.
using System;
using Prism.Mvvm;

namespace Prism.Ioc
{
    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, string name);
    }

    public interface IContainerRegistry
    {
        void RegisterInstance(Type type, object instance);

        void RegisterSingleton(Type from, Type to);

        void Register(Type from, Type to);

        void Register(Type from, Type to, string name);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry
    {
    }

    public interface IContainerExtension<out TContainer> : IContainerExtension
    {
        TContainer Instance { get; }
    }

    public static class ContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider)
        {
            return (T)provider.Resolve(typeof(T));
        }
    }

    /// <summary>
    /// The generic registrations the modules and applications call.
    /// </summary>
    public static class ContainerRegistryExtensions
    {
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        {
            registry.Register(typeof(TFrom), typeof(TTo));
            return registry;
        }

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
        {
            registry.RegisterSingleton(typeof(TFrom), typeof(TTo));
            return registry;
        }

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry)
        {
            registry.RegisterSingleton(typeof(T), typeof(T));
            return registry;
        }

        /// <summary>
        /// One shared instance of <paramref name="to"/> serves every type in <paramref name="from"/>.
        /// </summary>
        public static IContainerRegistry RegisterSingleton(this IContainerRegistry registry, Type[] from, Type to)
        {
            registry.RegisterSingleton(to, to);
            foreach (var service in from)
            {
                registry.Register(service, to);
            }

            return registry;
        }

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance)
        {
            registry.RegisterInstance(typeof(T), instance);
            return registry;
        }

        /// <summary>
        /// Registers the view for region navigation under its type name (or the given name).
        /// </summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null)
        {
            registry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
            return registry;
        }

        /// <summary>
        /// Registers the view as the content of the dialog of that name (by default its type
        /// name) and the view model that is wired to it.
        /// </summary>
        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry registry, string name = null)
        {
            ViewModelLocationProvider.Register<TView, TViewModel>();
            registry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
            return registry;
        }
    }
}
