/*
 * Declares four awaitable report-download prompts, each ending with a bool.
 */
using System.Threading.Tasks;

namespace DaldaTro.ViewModels.Service
{
    public interface IDownloadReportService
    {
        Task<bool> ShowDownloadReport();
        Task<bool> ShowDownloadReportEndSession();
        Task<bool> ShowDownloadReportFailed();
        Task<bool> ShowDownloadReportSuccess();
    }
}
