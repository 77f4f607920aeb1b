// Stands in for the VPN common component of Foundation.Vpn in the maker's SDK, which is not
// available: it publishes the SDK's VPN state values.
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Composition;

namespace Foundation.Vpn
{
    /// <summary>
    /// Registers the "traffic diverted" valuable (false until the client sees the tunnel connected),
    /// which the client keeps up to date from the service's connection state.
    /// </summary>
    public sealed class VpnCommonComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));
            registrar.AppendToSingletonCollection<IContainerScopeService, VpnValuesRegistration>();
        }

        private sealed class VpnValuesRegistration : IContainerScopeService
        {
            private readonly IValueProviderRegistrar _valueProviderRegistrar;

            public VpnValuesRegistration(IValueProviderRegistrar valueProviderRegistrar)
            {
                _valueProviderRegistrar = Check.NotNull(valueProviderRegistrar, nameof(valueProviderRegistrar));
            }

            public void Initialize()
            {
                _valueProviderRegistrar.Register(ValueProviders.IsTrafficDivertedValueProviderName, Valuable.Create(Bool.False));
            }
        }
    }
}
