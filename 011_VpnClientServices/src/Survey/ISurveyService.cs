/*
 * Fetches a SurveyConfig asynchronously through a single method.
 */
using System.Threading.Tasks;
using Foundation.ServiceDiscovery.Configuration.Survey;

namespace Vpn.Client.Services.Survey
{
    public interface ISurveyService
    {
        Task<SurveyConfig> GetSurveyAsync();
    }
}
