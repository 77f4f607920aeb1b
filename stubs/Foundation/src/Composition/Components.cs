// Stands in for the composition components of Foundation.Composition in the maker's SDK, which is
// not available.
using System;
using System.Collections.Generic;

namespace Foundation.Composition
{
    /// <summary>
    /// A unit of registrations that a container is built from.
    /// </summary>
    public interface ICompositionComponent
    {
        void Register(ICompositionRegistrar registrar);
    }

    /// <summary>
    /// Called once, when the container creates the instance.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }

    /// <summary>
    /// A service that is created and initialized when its container scope is built, and disposed
    /// with it.
    /// </summary>
    public interface IContainerScopeService : IInitializable
    {
    }

    public static class CompositionComponent
    {
        public static ICompositionComponent Create(Action<ICompositionRegistrar> register)
        {
            if (register == null)
            {
                throw new ArgumentNullException(nameof(register));
            }

            return new DelegateComponent(register);
        }

        private sealed class DelegateComponent : ICompositionComponent
        {
            private readonly Action<ICompositionRegistrar> _register;

            public DelegateComponent(Action<ICompositionRegistrar> register)
            {
                _register = register;
            }

            public void Register(ICompositionRegistrar registrar)
            {
                _register(registrar);
            }
        }
    }

    /// <summary>
    /// A component made of other components, registered in the order they are enumerated.
    /// </summary>
    public abstract class AggregatedComponent : ICompositionComponent
    {
        protected abstract IEnumerable<ICompositionComponent> EnumerateComponents();

        public void Register(ICompositionRegistrar registrar)
        {
            if (registrar == null)
            {
                throw new ArgumentNullException(nameof(registrar));
            }

            foreach (var component in EnumerateComponents())
            {
                registrar.AddComponent(component);
            }
        }
    }
}
