/*
 * Registers the analytics services into a composition container: the Google Analytics parameters
 * singleton, the app-version appender added to the appender collection, and the analytics info
 * supplied at construction. The info is registered as a ready instance, so every consumer
 * resolving it receives that same object.
 */
using Foundation.Analytics.Identification;
using Foundation.Annotations;
using Foundation.Composition;

namespace Vpn.Common.Sdk.Analytics
{
    public sealed class ApplicationAnalyticsComponent : ICompositionComponent
    {
        private readonly IAnalyticsInfo _analyticsInfo;

        public ApplicationAnalyticsComponent([NotNull] IAnalyticsInfo analyticsInfo)
        {
            Check.NotNull(analyticsInfo, nameof(analyticsInfo));

            _analyticsInfo = analyticsInfo;
        }

        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));

            registrar.RegisterSingleton<Foundation.Analytics.GA.Parameters.IGoogleAnalyticsParameters,
                GoogleAnalyticsParameters>();
            // This appends to a collection rather than replacing it, so appenders registered by
            // other components stay in effect alongside this one.
            registrar.AppendToSingletonCollection<Foundation.Analytics.GA.Appender.IAnalyticsParametersAppender,
                AppVersionAnalyticsParametersAppender>();

            registrar.RegisterInstance<IAnalyticsInfo>(_analyticsInfo);
        }
    }
}
