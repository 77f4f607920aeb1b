/*
 * Registers five global tracking properties through the super property appender: app version,
 * tracking app name, channel, a fixed platform value and the build number. The constructor checks
 * its dependencies and takes the build value provider from the factory. Initialize then reads
 * every value once and pushes it.
 */
using System;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Composition;
using Foundation.Sdk;
using Foundation.Tracking;
using Foundation.Tracking.Distribution.Channel;
using Foundation.Tracking.Distribution.Events;

namespace Vpn.Common.Sdk.Tracking
{
    internal sealed class GlobalPropertiesAppender : IContainerScopeService
    {
        private readonly IProductInstance _product;
        private readonly ISuperPropertyAppender _superPropertyAppender;
        private readonly IValueProvider<int> _appBuildProvider;

        public GlobalPropertiesAppender(
            [NotNull] IProductInstance product,
            [NotNull] ISuperPropertyAppender superPropertyAppender,
            [NotNull]
            IAppBuildProviderFactory
                appBuildProviderFactory)
        {
            Check.NotNull(product, nameof(product));
            Check.NotNull(superPropertyAppender, nameof(superPropertyAppender));
            Check.NotNull(appBuildProviderFactory, nameof(appBuildProviderFactory));

            _product            = product;
            _superPropertyAppender     = superPropertyAppender;
            // Only the provider is kept here; its value is read later, when Initialize runs.
            _appBuildProvider = appBuildProviderFactory.AppBuildValueProvider;
        }

        public void Initialize()
        {
            _superPropertyAppender.AddGlobalProperty("_app_version", _product.Version.ToString(3));
            _superPropertyAppender.AddGlobalProperty("_app_product", _product.TrackingAppName);
            _superPropertyAppender.AddGlobalProperty("_app_channel", _product.Channel.Value);
            _superPropertyAppender.AddGlobalProperty("_osplat", "windows");
            // The build value is read once, so a later change in the provider is not reflected in
            // the property.
            _superPropertyAppender.AddGlobalProperty("_app_build", _appBuildProvider.Value);
        }
    }
}
