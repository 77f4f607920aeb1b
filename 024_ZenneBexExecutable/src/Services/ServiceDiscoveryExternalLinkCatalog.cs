/*
 * Exposes external link URIs that come from service discovery overrides when present and from a
 * fallback catalog otherwise. The constructor fills every property from the fallback, so the
 * object is usable before Initialize runs. Initialize subscribes to the discoverer's observable.
 * Each emitted ClientOverrides is wrapped in an OverrideExternalLinkCatalog and merged property by
 * property, with a null override falling back. Dispose ends that subscription.
 */
using System;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Reactive;
using Foundation.Composition;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.PropertyOverrides;
using Vpn.Client.Services;

namespace ZenneBex.Executable.Services
{
    /// <summary>
    /// ServiceDiscoveryExternalLinkCatalog - applies service discovery link overrides on top of a fallback catalog
    /// </summary>
    internal sealed class ServiceDiscoveryExternalLinkCatalog : IExternalLinkCatalog, IContainerScopeService, IDisposable
    {
        /// <summary>
        /// Consulted on every refresh, not only at construction. A link missing from a later
        /// override therefore reverts to the fallback value instead of keeping an earlier override.
        /// </summary>
        private readonly IExternalLinkCatalog FallbackCatalog;
        private readonly IServiceConfigurationDiscoverer<ClientOverrides> OverridesDiscoverer;
        /// <summary>
        /// Holds the discovery subscription added in Initialize so that Dispose can end it.
        /// </summary>
        private readonly DisposableBag Subscriptions;

        public ServiceDiscoveryExternalLinkCatalog(
            IExternalLinkCatalog fallbackCatalog,
            IServiceConfigurationDiscoverer<ClientOverrides> overridesDiscoverer
        )
        {
            Check.NotNull(fallbackCatalog, nameof(fallbackCatalog));
            Check.NotNull(overridesDiscoverer, nameof(overridesDiscoverer));

            FallbackCatalog = fallbackCatalog;
            OverridesDiscoverer = overridesDiscoverer;
            Subscriptions = new DisposableBag(1);
            // Passing the fallback as the source makes each ?? in RefreshProperties pick the
            // fallback's own value, so the properties start as a copy of it.
            RefreshProperties(fallbackCatalog);
        }

        public Uri ManageAccountUri { get; private set; }
        public Uri TermsOfServiceUri { get; private set; }
        public Uri RenewAnnualUri { get; private set; }
        public Uri RenewMonthlyUri { get; private set; }
        public Uri ForgotPasswordUri { get; private set; }
        public Uri CreateAccountUri { get; private set; }
        public Uri ContactSupportUri { get; private set; }
        public Uri FaqUri { get; private set; }
        public Uri PrivacyPolicyUri { get; private set; }

        public void Initialize()
        {
            // Each emitted value rebuilds all nine properties. For example, an override carrying
            // only FaqUri sets FaqUri from discovery and resets the other eight to the fallback
            // values.
            Subscriptions.Add(
                OverridesDiscoverer
                    .GetObservable()
                    .Subscribe(d =>
                    {
                        var catalog = new OverrideExternalLinkCatalog(d);
                        RefreshProperties(catalog);
                    })
            );
        }

        /// <summary>
        /// Takes each value from catalog where it is non-null. Null entries, including all nine
        /// when the overrides have no ProductLinks, come from FallbackCatalog.
        /// </summary>
        private void RefreshProperties(IExternalLinkCatalog catalog)
        {
            ManageAccountUri = catalog.ManageAccountUri ?? FallbackCatalog.ManageAccountUri;
            TermsOfServiceUri = catalog.TermsOfServiceUri ?? FallbackCatalog.TermsOfServiceUri;
            RenewAnnualUri = catalog.RenewAnnualUri ?? FallbackCatalog.RenewAnnualUri;
            RenewMonthlyUri = catalog.RenewMonthlyUri ?? FallbackCatalog.RenewMonthlyUri;
            ForgotPasswordUri = catalog.ForgotPasswordUri ?? FallbackCatalog.ForgotPasswordUri;
            CreateAccountUri = catalog.CreateAccountUri ?? FallbackCatalog.CreateAccountUri;
            ContactSupportUri = catalog.ContactSupportUri ?? FallbackCatalog.ContactSupportUri;
            FaqUri = catalog.FaqUri ?? FallbackCatalog.FaqUri;
            PrivacyPolicyUri = catalog.PrivacyPolicyUri ?? FallbackCatalog.PrivacyPolicyUri;
        }

        public void Dispose()
        {
            // Ends the discovery subscription, so later emissions no longer change the properties.
            Subscriptions.Dispose();
        }

        private sealed class OverrideExternalLinkCatalog : IExternalLinkCatalog
        {
            private readonly ClientOverrides Overrides;

            public OverrideExternalLinkCatalog(ClientOverrides overrides)
            {
                Overrides = overrides;
            }

            /// <summary>
            /// A null ProductLinks makes every property here null through ?., which
            /// RefreshProperties treats as no override.
            /// </summary>
            public Uri ManageAccountUri => Overrides.ProductLinks?.ManageAccountUri;
            public Uri TermsOfServiceUri => Overrides.ProductLinks?.TermsOfServiceUri;
            public Uri RenewAnnualUri => Overrides.ProductLinks?.RenewAnnualUri;
            public Uri RenewMonthlyUri => Overrides.ProductLinks?.RenewMonthlyUri;
            public Uri ForgotPasswordUri => Overrides.ProductLinks?.ForgotPasswordUri;
            public Uri CreateAccountUri => Overrides.ProductLinks?.CreateAccountUri;
            public Uri ContactSupportUri => Overrides.ProductLinks?.ContactSupportUri;
            public Uri FaqUri => Overrides.ProductLinks?.FaqUri;
            public Uri PrivacyPolicyUri => Overrides.ProductLinks?.PrivacyPolicyUri;
        }
    }
}
