// Stands in for the client overrides of the maker's Foundation.ServiceDiscovery, which are not
// available: the product links that the service discovery configuration may override (section
// "ClientOverrides" of the local configuration).
using System;

namespace Foundation.ServiceDiscovery.Configuration.PropertyOverrides
{
    public sealed class ClientOverrides
    {
        public ProductLinks ProductLinks { get; set; }
    }

    public sealed class ProductLinks
    {
        public Uri ManageAccountUri { get; set; }

        public Uri TermsOfServiceUri { get; set; }

        public Uri RenewAnnualUri { get; set; }

        public Uri RenewMonthlyUri { get; set; }

        public Uri ForgotPasswordUri { get; set; }

        public Uri CreateAccountUri { get; set; }

        public Uri ContactSupportUri { get; set; }

        public Uri FaqUri { get; set; }

        public Uri PrivacyPolicyUri { get; set; }
    }
}
