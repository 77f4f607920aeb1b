/*
 * Fetches the current survey configuration by awaiting the next value from a service-discovery
 * observable. When the connection rating is not the Empty sentinel, its questions are shuffled
 * before the config is returned. Any exception is logged, reported through the exception policy
 * and turned into SurveyConfig.Empty, so callers get a usable value instead of an exception.
 */
using System;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Diagnostics;
using Foundation.Common.Reactive;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.Survey;
using NLog;

namespace Vpn.Client.Services.Survey
{
    public class SurveyService : ISurveyService
    {
        private static readonly ILogger Log;
        private readonly IServiceConfigurationDiscoverer<SurveyConfig> _serviceDiscoverer;

        public SurveyService(IServiceConfigurationDiscoverer<SurveyConfig> serviceDiscoverer)
        {
            _serviceDiscoverer = Check.NotNull(serviceDiscoverer, nameof(serviceDiscoverer));
        }

        private IServiceConfigurationDiscoverer<SurveyConfig> ServiceDiscoverer
        {
            get { return _serviceDiscoverer; }
        }

        public async Task<SurveyConfig> GetSurveyAsync()
        {
            try
            {
                // ConfigureAwait(false) lets the rest of the method run without returning to the
                // caller's synchronization context.
                var surveyConfig = await ServiceDiscoverer.GetObservable()
                    .GetNextAsync()
                    .ConfigureAwait(false);

                // Equality with ConnectionRating.Empty marks a survey without rating questions, so
                // nothing is shuffled.
                if (!surveyConfig.ConnectionRating.Equals(ConnectionRating.Empty))
                {
                    surveyConfig.ConnectionRating.ShuffleQuestions();
                }
                return surveyConfig;
            }
            catch (Exception ex)
            {
                Log.Error("Survey Service cannot shuffle questions!!");
                ExceptionPolicy.ReportException(ex);

                return SurveyConfig.Empty;
            }
        }

        static SurveyService()
        {
            // The static constructor runs before the first use of the type, so Log is set before
            // any instance can log.
            Log = LogManager.GetCurrentClassLogger();
        }
    }
}
