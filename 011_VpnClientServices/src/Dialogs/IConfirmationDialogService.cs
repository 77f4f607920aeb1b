/*
 * Asynchronously shows a confirmation dialog and yields a boolean; both button labels default to
 * null when omitted.
 */
using System.Threading.Tasks;

namespace Vpn.Client.Services.Dialogs
{
    public interface IConfirmationDialogService
    {
        Task<bool> ShowConfirmationDialog(string title, string text, string placementKey, string cancelButtonLabel = null, string confirmButtonLabel = null);
    }
}
