/*
 * Wires GPR event tracking into the composition container. The constructor stores a required
 * topic, and Register publishes that topic as a read-only setting, then adds the GPR tracker
 * provider and registers the tracker as a singleton.
 */
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Composition;

namespace Vpn.Common.Sdk.Tracking.Gpr
{
    public sealed class GprTrackingComponent : ICompositionComponent
    {
        private readonly string _gprTopic;
        private readonly IValueProviderRegistrar _valueProviderRegistrar;

        public GprTrackingComponent([NotNull] string gprTopic, [NotNull] IValueProviderRegistrar valueProviderRegistrar)
        {
            // An empty topic is rejected at construction, so Register never publishes an empty
            // value.
            Check.NotEmpty(gprTopic, nameof(gprTopic));
            Check.NotNull(valueProviderRegistrar, nameof(valueProviderRegistrar));

            _gprTopic = gprTopic;
            _valueProviderRegistrar = valueProviderRegistrar;
        }

        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));

            // The topic is published to the value provider registrar only when Register is called,
            // not at construction.
            _valueProviderRegistrar.Register(GprSettingsKeys.Topic, Valuable.CreateReadOnly(_gprTopic));

            registrar.AppendToSingletonCollection<IEventTrackerProvider, GprEventTrackerProvider>();
            registrar.RegisterSingleton<GprEventTracker>();
        }
    }
}
