// Stands in for the registrar of Foundation.Composition in the maker's SDK, which is not available:
// it registers into a Unity container for real.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Unity.Resolution;

namespace Foundation.Composition.SimpleInjector
{
    internal sealed class UnityCompositionRegistrar : ICompositionRegistrar
    {
        private readonly IUnityContainer _container;
        private readonly IUnityContainer _parent;
        private readonly HashSet<Type> _addedComponentTypes = new HashSet<Type>();
        private readonly HashSet<Type> _singletonImplementations = new HashSet<Type>();
        // How to register the current registration of a service again under another name, so that
        // a decorator can take it as its inner service.
        private readonly Dictionary<Type, Action<string>> _reRegistrations = new Dictionary<Type, Action<string>>();
        private readonly List<string> _scopeServiceNames = new List<string>();
        private readonly List<LifetimeManager> _singletonLifetimes = new List<LifetimeManager>();
        private int _nameCounter;

        public UnityCompositionRegistrar(IUnityContainer container, IUnityContainer parent)
        {
            _container = container;
            _parent = parent;
            if (parent == null)
            {
                _container.AddNewExtension<InitializableExtension>();
            }
        }

        public IReadOnlyList<string> ScopeServiceNames => _scopeServiceNames;

        /// <summary>The lifetimes of the singletons of this scope, in the order they were registered.</summary>
        public IReadOnlyList<LifetimeManager> SingletonLifetimes => _singletonLifetimes;

        public void RegisterRegistry(IServiceRegistry registry)
        {
            // A factory, so that the container never disposes the registry that owns it.
            _container.RegisterFactory<IServiceRegistry>(_ => registry);
        }

        public ICompositionRegistrar RegisterSingleton(IEnumerable<Type> serviceTypes, Type implementationType)
        {
            Check(implementationType, nameof(implementationType));
            RegisterSingletonImplementation(implementationType);
            foreach (var serviceType in serviceTypes)
            {
                if (serviceType != implementationType)
                {
                    _container.RegisterType(serviceType, implementationType);
                }

                _reRegistrations[serviceType] = name => _container.RegisterType(serviceType, implementationType, name);
            }

            return this;
        }

        public ICompositionRegistrar RegisterTransient(Type serviceType, Type implementationType)
        {
            Check(implementationType, nameof(implementationType));
            _container.RegisterType(serviceType, implementationType, new TransientLifetimeManager());
            _reRegistrations[serviceType] = name => _container.RegisterType(serviceType, implementationType, name, new TransientLifetimeManager());
            return this;
        }

        public ICompositionRegistrar RegisterInstance(IEnumerable<Type> serviceTypes, object instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            foreach (var serviceType in serviceTypes)
            {
                // Not owned by the container: whoever handed it in disposes it.
                _container.RegisterFactory(serviceType, _ => instance);
                _reRegistrations[serviceType] = name => _container.RegisterFactory(serviceType, name, _ => instance);
            }

            return this;
        }

        public ICompositionRegistrar RegisterSingletonDecorator(Type serviceType, Type decoratorType)
        {
            Check(decoratorType, nameof(decoratorType));
            var innerName = NextName("inner");
            if (_reRegistrations.TryGetValue(serviceType, out var reRegister))
            {
                reRegister(innerName);
            }
            else if (_parent != null && _parent.IsRegistered(serviceType))
            {
                var parent = _parent;
                _container.RegisterFactory(serviceType, innerName, _ => parent.Resolve(serviceType));
            }
            else
            {
                throw new InvalidOperationException($"There is no '{serviceType}' to decorate with '{decoratorType}'.");
            }

            Func<IUnityContainer, object> factory =
                c => c.Resolve(decoratorType, new DependencyOverride(serviceType, c.Resolve(serviceType, innerName)));
            _container.RegisterFactory(serviceType, factory, new ContainerControlledLifetimeManager());
            _reRegistrations[serviceType] = name => _container.RegisterFactory(serviceType, name, c => c.Resolve(serviceType));
            return this;
        }

        public ICompositionRegistrar AppendToSingletonCollection(Type serviceType, Type implementationType)
        {
            Check(implementationType, nameof(implementationType));
            RegisterSingletonImplementation(implementationType);
            var name = NextName(serviceType.Name);
            _container.RegisterType(serviceType, implementationType, name);
            if (serviceType == typeof(IContainerScopeService))
            {
                _scopeServiceNames.Add(name);
            }

            return this;
        }

        public ICompositionRegistrar AppendInstanceToCollection(Type serviceType, object instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            _container.RegisterFactory(serviceType, NextName(serviceType.Name), _ => instance);
            return this;
        }

        public ICompositionRegistrar AddComponent(ICompositionComponent component)
        {
            if (component == null)
            {
                throw new ArgumentNullException(nameof(component));
            }

            component.Register(this);
            return this;
        }

        public ICompositionRegistrar AddComponent(Type componentType)
        {
            if (_addedComponentTypes.Add(componentType))
            {
                AddComponent((ICompositionComponent)Activator.CreateInstance(componentType));
            }

            return this;
        }

        private void RegisterSingletonImplementation(Type implementationType)
        {
            // One instance of an implementation per scope, whatever it is registered for.
            if (_singletonImplementations.Add(implementationType))
            {
                var lifetime = new ContainerControlledLifetimeManager();
                _singletonLifetimes.Add(lifetime);
                _container.RegisterType(implementationType, lifetime);
            }
        }

        private string NextName(string prefix)
        {
            return prefix + "#" + (++_nameCounter).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private static void Check(Type implementationType, string parameterName)
        {
            if (implementationType == null)
            {
                throw new ArgumentNullException(parameterName);
            }

            if (!implementationType.IsClass || implementationType.IsAbstract)
            {
                throw new ArgumentException($"'{implementationType}' is not a concrete class.", parameterName);
            }
        }
    }
}
