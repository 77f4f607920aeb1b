using System.Collections.Generic;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Composition;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;
using Unity;
using Unity.Extension;
using Unity.Strategies;

namespace Vpn.Client.Sdk
{
    /// <summary>
    /// Module that gets loaded by client applications to initialize the Premium Client SDK.
    /// </summary>
    public abstract class SdkModule : IModule
    {
        /// <summary>
        /// Components that are required Premium Client SDK itself.
        /// </summary>
        protected abstract IEnumerable<ICompositionComponent> RootComponents { get; }

        /// <summary>
        /// Provides additional components that belong to the SDK that can be overridden by the
        /// client application (e.g. proxies that have a mock version for development).
        /// </summary>
        protected abstract IEnumerable<ICompositionComponent> GetAdditionalSdkComponents(IValueProviderRegistrar valueProviderRegistrar);

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // root container
            var registry = SdkBootstrapper.BuildServiceRegistry(RootComponents, GetAdditionalSdkComponents);
            // The registry is registered as an instance so the extension below can receive it
            // through its constructor.
            containerRegistry.RegisterInstance(registry);
            // Added after RegisterInstance, because Unity resolves the extension's constructor
            // argument from the container at this point.
            containerRegistry.GetContainer().AddNewExtension<UnityServiceRegistryExtension>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }

        /// <summary>
        /// Lets Unity create types that only the SDK service registry knows, without registering
        /// each one in the container.
        /// </summary>
        private sealed class UnityServiceRegistryExtension : UnityContainerExtension
        {
            private readonly IServiceRegistry _registry;

            public UnityServiceRegistryExtension(IServiceRegistry registry)
            {
                Check.NotNull(registry, nameof(registry));

                _registry = registry;
            }

            /// <summary>
            /// The strategy runs in the PreCreation stage, so it can supply an instance before Unity
            /// tries to construct the type itself (Unity's build plan runs first in the Creation stage).
            /// </summary>
            protected override void Initialize()
            {
                var strategy = new UnityServiceRegistryBuilderStrategy(_registry);
                Context.Strategies.Add(strategy, Unity.Builder.UnityBuildStage.PreCreation);
            }

            private class UnityServiceRegistryBuilderStrategy : BuilderStrategy
            {
                private readonly IServiceRegistry _registry;

                public UnityServiceRegistryBuilderStrategy(IServiceRegistry registry)
                {
                    _registry = registry;
                }

                /// <summary>
                /// Container registrations win; the registry is consulted only for types the
                /// container has no registration for.
                /// </summary>
                public override bool RequiredToBuildType(IUnityContainer container, System.Type type, Unity.Registration.InternalRegistration registration, params Unity.Injection.InjectionMember[] injectionMembers)
                {
                    return !container.IsRegistered(type) && _registry.IsRegistered(type);
                }

                public override void PreBuildUp(ref Unity.Builder.BuilderContext context)
                {
                    // An instance already supplied by an earlier strategy is left untouched.
                    if (context.Existing != null)
                    {
                        return;
                    }

                    var type = context.Type;
                    // Checked again at build time because registrations can change after the
                    // strategy was attached.
                    if (!context.Container.IsRegistered(type) && _registry.IsRegistered(type))
                    {
                        context.Existing = _registry.GetInstance(type);
                        // Marks the build as complete so Unity does not construct a second
                        // instance over the one taken from the registry.
                        context.BuildComplete = true;
                    }
                }
            }
        }
    }
}
