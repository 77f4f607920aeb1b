// Stands in for the service registry that the compositor of Foundation.Composition in the maker's
// SDK builds, which is not available; it resolves from a Unity container.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace Foundation.Composition.SimpleInjector
{
    /// <summary>
    /// The IServiceRegistry members are explicit, so the generic GetInstance extensions apply to it.
    /// </summary>
    public sealed class ContainerServiceRegistry : IServiceRegistry, IDisposable
    {
        private readonly IUnityContainer _container;
        private bool _disposed;

        internal ContainerServiceRegistry(string name, IUnityContainer container)
        {
            Name = name;
            _container = container;
        }

        public string Name { get; }

        /// <summary>
        /// A child scope sees every service of this one and adds its own.
        /// </summary>
        public CompositionBuilder CreateChild(string name)
        {
            return new CompositionBuilder(name, _container.CreateChildContainer(), _container);
        }

        IEnumerable<object> IServiceRegistry.GetAllInstances(Type serviceType)
        {
            var all = _container.Resolve(typeof(IEnumerable<>).MakeGenericType(serviceType));
            return ((System.Collections.IEnumerable)all).Cast<object>().ToArray();
        }

        object IServiceRegistry.GetInstance(Type serviceType)
        {
            return _container.Resolve(serviceType);
        }

        bool IServiceRegistry.IsRegistered(Type serviceType)
        {
            return _container.IsRegistered(serviceType);
        }

        /// <summary>
        /// Disposes the singletons this scope created.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _container.Dispose();
        }

        /// <summary>
        /// Creates (and so initializes) the scope services of this scope.
        /// </summary>
        internal void Start(IEnumerable<string> scopeServiceNames)
        {
            foreach (var name in scopeServiceNames)
            {
                _container.Resolve<IContainerScopeService>(name);
            }
        }
    }
}
