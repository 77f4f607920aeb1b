// Stands in for Prism (Prism.Services.Dialogs), which the package registry does not serve.
namespace Prism.Services.Dialogs
{
    public static class IDialogServiceExtensions
    {
        /// <summary>
        /// Shows the dialog registered under the name, with no parameters and no callback.
        /// </summary>
        public static void ShowDialog(this IDialogService dialogService, string name)
        {
            dialogService.ShowDialog(name, null, null);
        }
    }
}
