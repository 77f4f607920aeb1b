// Stands in for the initialization of Vpn.Client.Infrastructure in the maker's client layers,
// which is not available: the container extension that initializes a service (IInitializable)
// once it has created it.
using System.Runtime.CompilerServices;
using Unity.Builder;
using Unity.Extension;
using Unity.Strategies;

namespace Vpn.Client.Infrastructure.Initialization
{
    /// <summary>Calls <see cref="IInitializable.Initialize"/> once on each instance the container builds.</summary>
    public sealed class InitializableContainerExtension : UnityContainerExtension
    {
        protected override void Initialize()
        {
            Context.Strategies.Add(new InitializeStrategy(), UnityBuildStage.PostInitialization);
        }

        private sealed class InitializeStrategy : BuilderStrategy
        {
            /// <summary>
            /// The instances already initialized: a factory registration (a decorator, one instance
            /// serving several services) hands its instance to the strategies on every resolve.
            /// </summary>
            private readonly ConditionalWeakTable<object, object> _initialized = new ConditionalWeakTable<object, object>();

            public override void PostBuildUp(ref BuilderContext context)
            {
                if (!(context.Existing is IInitializable initializable))
                {
                    return;
                }

                lock (_initialized)
                {
                    if (_initialized.TryGetValue(initializable, out _))
                    {
                        return;
                    }

                    _initialized.Add(initializable, null);
                }

                initializable.Initialize();
            }
        }
    }
}
