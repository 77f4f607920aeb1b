/*
 * Builds an analytics parameter appender whose parameter name is derived from the product
 * instance. The name is computed once in the constructor and returned through the base class's
 * name hook.
 */
using Foundation.Analytics.GA.Appender;
using Foundation.Annotations;
using Foundation.Sdk;
using System.Globalization;

namespace Vpn.Common.Sdk.Analytics
{
    internal sealed class AppVersionAnalyticsParametersAppender : ProductInstanceAppInfoParametersAppender
    {
        [NotNull]
        private readonly string _name;

        public AppVersionAnalyticsParametersAppender([NotNull] IProductInstance productInstance)
            : base(productInstance)
        {
            Check.NotNull(productInstance, nameof(productInstance));

            // The canonical name is lowercased with the invariant culture, so a name of "Vpn"
            // yields "vpn_apk_version" whatever the user's locale.
            _name = string.Format(CultureInfo.InvariantCulture, "{0}_apk_version",
                productInstance.PrimaryCanonicalName.ToLowerInvariant());
        }

        protected override string NameOverride => _name;
    }
}
