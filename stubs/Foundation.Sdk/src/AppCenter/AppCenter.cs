// Stands in for Foundation.AppCenter of the maker's SDK (crash and usage reporting to AppCenter),
// which is not available: a plain stand-in that reports nothing.
using Foundation.Annotations;
using Foundation.Composition;

namespace Foundation.AppCenter
{
    public interface IAppCenterSecret
    {
    }

    public sealed class AppCenterComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));
        }
    }
}
