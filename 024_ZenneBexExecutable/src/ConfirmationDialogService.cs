/*
 * Shows a confirmation dialog and lets the caller await the user's choice. The method packs the
 * title, text, placement key, button labels and a TaskCompletionSource into navigation parameters.
 * It then asks the dialog service to show a ConfirmationDialog and awaits that source's task, so
 * the returned bool is whatever the dialog code sets on the source.
 */
using System.Threading.Tasks;
using Foundation.Annotations;
using ZenneBex.Executable.Views.Dialogs;

namespace ZenneBex.Executable
{
    internal sealed class ConfirmationDialogService : Vpn.Client.Services.Dialogs.IConfirmationDialogService
    {
        private readonly Vpn.Client.Services.Dialogs.IDialogService dialogService;

        public ConfirmationDialogService([NotNull] Vpn.Client.Services.Dialogs.IDialogService dialogService)
        {
            Check.NotNull(dialogService, nameof(dialogService));

            this.dialogService = dialogService;
        }

        public async Task<bool> ShowConfirmationDialog(string title, string text, string placementKey, string cancelButtonLabel, string confirmButtonLabel)
        {
            // RunContinuationsAsynchronously keeps the awaiting code from running inline inside
            // whatever call completes this source.
            TaskCompletionSource<bool> booleanSource = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            Prism.Regions.NavigationParameters parameters = new Prism.Regions.NavigationParameters();
            parameters.Add(ConfirmationDialogConstants.DialogTitle, title);
            parameters.Add(ConfirmationDialogConstants.DialogText, text);
            parameters.Add(ConfirmationDialogConstants.PlacementKey, placementKey);
            parameters.Add(ConfirmationDialogConstants.BooleanSource, booleanSource);
            parameters.Add(ConfirmationDialogConstants.CancelLabel, cancelButtonLabel);
            parameters.Add(ConfirmationDialogConstants.ConfirmLabel, confirmButtonLabel);

            // Show returns nothing used here; the outcome arrives only through booleanSource.
            dialogService.Show<ConfirmationDialog>(parameters, null);

            // If nothing ever completes the source, this await never finishes.
            return await booleanSource.Task;
        }
    }
}
