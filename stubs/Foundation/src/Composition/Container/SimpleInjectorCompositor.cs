// Stands in for the compositor of Foundation.Composition in the maker's SDK, which is not
// available. It keeps the name its callers use but builds on the Unity container: components
// register into a Unity container, a child registry builds on a child container.
using System;
using System.Collections.Generic;
using Unity;

namespace Foundation.Composition.SimpleInjector
{
    public sealed class SimpleInjectorCompositor
    {
        public CompositionBuilder Create(string name)
        {
            return new CompositionBuilder(name, new UnityContainer(), null);
        }
    }

    /// <summary>
    /// Collects the components of one container scope; Build registers them and starts the scope.
    /// </summary>
    public sealed class CompositionBuilder
    {
        private readonly List<ICompositionComponent> _components = new List<ICompositionComponent>();
        private readonly IUnityContainer _container;
        private readonly IUnityContainer _parent;
        private bool _built;

        internal CompositionBuilder(string name, IUnityContainer container, IUnityContainer parent)
        {
            Name = name;
            _container = container;
            _parent = parent;
        }

        public string Name { get; }

        public CompositionBuilder AddComponent(ICompositionComponent component)
        {
            _components.Add(component ?? throw new ArgumentNullException(nameof(component)));
            return this;
        }

        public CompositionBuilder AddComponents(IEnumerable<ICompositionComponent> components)
        {
            foreach (var component in components ?? throw new ArgumentNullException(nameof(components)))
            {
                AddComponent(component);
            }

            return this;
        }

        public ContainerServiceRegistry Build()
        {
            if (_built)
            {
                throw new InvalidOperationException($"The registry '{Name}' is already built.");
            }

            _built = true;
            var registry = new ContainerServiceRegistry(Name, _container);
            var registrar = new UnityCompositionRegistrar(_container, _parent);
            registrar.RegisterRegistry(registry);
            foreach (var component in _components)
            {
                registrar.AddComponent(component);
            }

            registry.Start(registrar.ScopeServiceNames, registrar.SingletonLifetimes);
            return registry;
        }
    }
}
