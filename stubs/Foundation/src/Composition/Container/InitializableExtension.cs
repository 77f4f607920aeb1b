// Part of the stand-in for Foundation.Composition: calls Initialize on each IInitializable once,
// when the Unity container creates it.
using Unity.Builder;
using Unity.Extension;
using Unity.Strategies;

namespace Foundation.Composition.SimpleInjector
{
    internal sealed class InitializableExtension : UnityContainerExtension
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
