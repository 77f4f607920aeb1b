// Stands in for Prism (Prism.Unity's container extension), which the package registry does not serve.
// It sits in its own namespace so that it never clashes with Unity.Extension.UnityContainerExtension
// in files that import both Prism.Unity and Unity.Extension.
using System;
using Prism.Ioc;
using Unity;

namespace Prism.Unity.Ioc
{
    /// <summary>
    /// Prism's container abstraction over a Unity container. The container can resolve this
    /// extension as IContainerExtension, IContainerProvider and IContainerRegistry.
    /// </summary>
    public class UnityContainerExtension : IContainerExtension<IUnityContainer>
    {
        public UnityContainerExtension()
            : this(new UnityContainer())
        {
        }

        public UnityContainerExtension(IUnityContainer container)
        {
            Instance = container;
            container.RegisterInstance<IContainerExtension>(this);
            container.RegisterInstance<IContainerProvider>(this);
            container.RegisterInstance<IContainerRegistry>(this);
        }

        public IUnityContainer Instance { get; }

        public object Resolve(Type type)
        {
            return Instance.Resolve(type);
        }

        public object Resolve(Type type, string name)
        {
            return Instance.Resolve(type, name);
        }

        public void RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
        }

        public void RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterSingleton(from, to);
        }

        public void Register(Type from, Type to)
        {
            Instance.RegisterType(from, to);
        }

        public void Register(Type from, Type to, string name)
        {
            Instance.RegisterType(from, to, name);
        }
    }
}

namespace Prism.Unity
{
    public static class PrismIocExtensions
    {
        public static IUnityContainer GetContainer(this IContainerProvider containerProvider)
        {
            return ((IContainerExtension<IUnityContainer>)containerProvider).Instance;
        }

        public static IUnityContainer GetContainer(this IContainerRegistry containerRegistry)
        {
            return ((IContainerExtension<IUnityContainer>)containerRegistry).Instance;
        }

        public static IUnityContainer GetContainer(this IContainerExtension containerExtension)
        {
            return ((IContainerExtension<IUnityContainer>)containerExtension).Instance;
        }
    }
}
