// Stands in for Prism (Prism.Unity.PrismApplication), which the package registry does not serve.
using Prism.Ioc;

namespace Prism.Unity
{
    /// <summary>
    /// A Prism application whose container is a Unity container.
    /// </summary>
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected override IContainerExtension CreateContainerExtension()
        {
            return new global::Prism.Unity.Ioc.UnityContainerExtension();
        }
    }
}
