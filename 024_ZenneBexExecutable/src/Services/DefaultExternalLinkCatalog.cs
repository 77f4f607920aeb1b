/*
 * Supplies the fixed web addresses the client opens for account, legal, plan, support and help
 * pages. Each property returns a hard-coded absolute address wrapped in a Uri.
 */
using System;

namespace ZenneBex.Executable.Services
{
    internal sealed class DefaultExternalLinkCatalog : IExternalLinkCatalog
    {
        /// <summary>
        /// Every getter constructs a new Uri on each access; nothing is cached, and because the
        /// strings are absolute no base address is needed.
        /// </summary>
        public Uri ManageAccountUri => new Uri("https://www.vpnservice.example/Account");
        public Uri TermsOfServiceUri => new Uri("https://www.vpnservice.example/legal/terms-of-service");
        public Uri RenewAnnualUri => new Uri("https://www.vpnservice.example/Account/Plans/Add?productId=VPNAnnualSelnerex");
        public Uri RenewMonthlyUri => new Uri("https://www.vpnservice.example/Account/Plans/Add?productId=VPNAnnualSelnerex");
        public Uri ForgotPasswordUri => new Uri("https://www.vpnservice.example/AccountManagement/RecoverPassword");
        public Uri CreateAccountUri => new Uri("https://www.vpnservice.example/UserManagement/Signup/VPN");
        public Uri ContactSupportUri => new Uri("https://support.vpnservice.example/");
        public Uri FaqUri => new Uri("https://www.vpnservice.example/kb/");
        public Uri PrivacyPolicyUri => new Uri("https://www.vpnservice.example/legal/privacy-policy");
    }
}
