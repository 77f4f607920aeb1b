using Foundation.Annotations;
using Foundation.Auth;
using Foundation.AuraPlatform.Auth;
using Foundation.Composition;

namespace Foundation.AuraPlatform {
    /// <summary>
    /// Registers the Aura auth API and the token details reader; the product supplies the HTTP
    /// handler factory, the API key and the URLs.
    /// </summary>
    public sealed class AuraPlatformComponent : ICompositionComponent {
        public void Register(ICompositionRegistrar registrar) {
            Check.NotNull(registrar, nameof(registrar));

            registrar.RegisterSingleton<IAuthApi, SimpleFlowAuthApi>();
            registrar.RegisterSingleton<IAuthTokenDetailsProvider, AuthTokenDetailsProvider>();
        }
    }
}
