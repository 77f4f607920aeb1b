// Stands in for the presentation diagnostics component of Foundation.Sdk.Presentation in the
// maker's SDK, which is not available.
using Foundation.Composition;

namespace Foundation.Sdk.Presentation
{
    /// <summary>
    /// The presentation diagnostics of the SDK: the application attaches the dispatcher's exceptions
    /// to the exception manager itself (DispatcherExceptionPolicy), so it adds nothing.
    /// </summary>
    public sealed class SdkPresentationDiagnosticsComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
        }
    }
}
