// Stands in for the service registry that the compositor of Foundation.Composition in the maker's
// SDK builds, which is not available; it resolves from a Unity container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Unity.Lifetime;

namespace Foundation.Composition.SimpleInjector
{
    /// <summary>
    /// The IServiceRegistry members are explicit, so the generic GetInstance extensions apply to it.
    /// </summary>
    public sealed class ContainerServiceRegistry : IServiceRegistry, IAsyncDisposable, IDisposable
    {
        private readonly IUnityContainer _container;
        private readonly List<object> _scopeServices = new List<object>();
        private IReadOnlyList<LifetimeManager> _singletonLifetimes = new LifetimeManager[0];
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

        /// <summary>
        /// A closed generic type counts as registered when its open definition is (as the
        /// discoverer of each configuration section is): the container closes it on resolve.
        /// </summary>
        bool IServiceRegistry.IsRegistered(Type serviceType)
        {
            return _container.IsRegistered(serviceType)
                || (serviceType.IsConstructedGenericType && _container.IsRegistered(serviceType.GetGenericTypeDefinition()));
        }

        /// <summary>
        /// Disposes what this scope created, latest first: its scope services, then its singletons.
        /// Those that dispose asynchronously (a tracker that flushes, a launcher that stops its
        /// service) are disposed so.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            if (_disposed)
            {
                return;
            }

            var singletons = _singletonLifetimes.Reverse().Select(lifetime => lifetime.GetValue()).OfType<IAsyncDisposable>();
            foreach (var instance in TakeScopeServices().Concat(singletons))
            {
                if (instance is IAsyncDisposable asyncDisposable)
                {
                    await asyncDisposable.DisposeAsync().ConfigureAwait(false);
                }
                else
                {
                    (instance as IDisposable)?.Dispose();
                }
            }

            Dispose();
        }

        /// <summary>
        /// Disposes the scope services and the singletons this scope created.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            foreach (var instance in TakeScopeServices())
            {
                (instance as IDisposable)?.Dispose();
            }

            _container.Dispose();
        }

        /// <summary>
        /// Creates (and so initializes) the scope services of this scope.
        /// </summary>
        internal void Start(IEnumerable<string> scopeServiceNames, IReadOnlyList<LifetimeManager> singletonLifetimes)
        {
            _singletonLifetimes = singletonLifetimes;
            foreach (var name in scopeServiceNames)
            {
                _scopeServices.Add(_container.Resolve<IContainerScopeService>(name));
            }
        }

        /// <summary>
        /// The scope services, latest first, handed out once: the container does not dispose them,
        /// as it made each for its own name.
        /// </summary>
        private IReadOnlyList<object> TakeScopeServices()
        {
            lock (_scopeServices)
            {
                var scopeServices = Enumerable.Reverse(_scopeServices).ToArray();
                _scopeServices.Clear();
                return scopeServices;
            }
        }
    }
}
