// Stands in for the initialization of Vpn.Client.Infrastructure in the maker's client layers,
// which is not available: the container extension that initializes a service (IInitializable)
// once it has created it.
using Unity.Builder;
using Unity.Extension;
using Unity.Strategies;

namespace Vpn.Client.Infrastructure.Initialization
{
    /// <summary>Calls <see cref="IInitializable.Initialize"/> on each instance the container builds.</summary>
    public sealed class InitializableContainerExtension : UnityContainerExtension
    {
        protected override void Initialize()
        {
            Context.Strategies.Add(new InitializeStrategy(), UnityBuildStage.PostInitialization);
        }

        private sealed class InitializeStrategy : BuilderStrategy
        {
            public override void PostBuildUp(ref BuilderContext context)
            {
                if (context.Existing is IInitializable initializable)
                {
                    initializable.Initialize();
                }
            }
        }
    }
}
