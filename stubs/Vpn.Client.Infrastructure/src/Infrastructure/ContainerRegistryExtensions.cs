// Stands in for the container extensions of Vpn.Client.Infrastructure in the maker's client
// layers, which are not available: a singleton decorator over what the module registered before.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Foundation.Annotations;
using Prism.Ioc;
using Prism.Unity;
using Unity;
using Unity.Resolution;

namespace Vpn.Client.Infrastructure.Extensions
{
    public static class ContainerRegistryExtensions
    {
        /// <summary>The factory of the current (outermost) instance of each decorated service, per container.</summary>
        private static readonly ConditionalWeakTable<IUnityContainer, Dictionary<Type, Func<IUnityContainer, object>>> Chains =
            new ConditionalWeakTable<IUnityContainer, Dictionary<Type, Func<IUnityContainer, object>>>();

        /// <summary>
        /// From now on <typeparamref name="TService"/> (and <paramref name="additionalInterfacesToForward"/>)
        /// resolve to one <typeparamref name="TDecorator"/>, built around the instance registered before.
        /// </summary>
        public static IContainerRegistry RegisterSingletonDecorator<TService, TDecorator>(
            this IContainerRegistry containerRegistry,
            Type[] additionalInterfacesToForward = null)
            where TDecorator : TService
        {
            Check.NotNull(containerRegistry, nameof(containerRegistry));
            var service = typeof(TService);
            var decorator = typeof(TDecorator);
            var container = containerRegistry.GetContainer();
            var chain = Chains.GetOrCreateValue(container);
            if (!chain.TryGetValue(service, out var inner))
            {
                var registration = container.Registrations.LastOrDefault(r => r.RegisteredType == service && r.Name == null);
                var implementation = registration?.MappedToType;
                if (implementation == service)
                {
                    // A factory (one instance serving several services): the class that the
                    // instance is registered as, itself.
                    var classes = container.Registrations
                        .Where(r => r.Name == null && r.RegisteredType == r.MappedToType && r.RegisteredType.IsClass && !r.RegisteredType.IsAbstract &&
                                    service.IsAssignableFrom(r.RegisteredType) && r.RegisteredType != decorator)
                        .Select(r => r.RegisteredType)
                        .Distinct()
                        .ToList();
                    implementation = classes.Count == 1 ? classes[0] : null;
                }

                if (implementation == null || implementation == service)
                {
                    throw new InvalidOperationException($"There is no type registered for '{service}' to decorate with '{decorator}'.");
                }

                if (!container.IsRegistered(implementation))
                {
                    container.RegisterSingleton(implementation);
                }

                inner = c => c.Resolve(implementation);
            }

            var gate = new object();
            object instance = null;
            // The decorator is built under a name of its own, so its build does not come back to
            // the registrations below.
            var buildName = $"decorator:{decorator.FullName}:{Guid.NewGuid():N}";
            Func<IUnityContainer, object> factory = c =>
            {
                lock (gate)
                {
                    return instance ?? (instance = c.Resolve(decorator, buildName, new DependencyOverride(service, inner(c))));
                }
            };
            container.RegisterFactory(service, factory);
            container.RegisterFactory(decorator, factory);
            foreach (var forwarded in additionalInterfacesToForward ?? Type.EmptyTypes)
            {
                container.RegisterFactory(forwarded, factory);
            }

            chain[service] = factory;
            return containerRegistry;
        }
    }
}
