namespace DaldaTro.Diagnostics.ViewModels.Popup
{
    /// <summary>
    /// Represents a service that manages dialogs.
    /// </summary>
    public interface IDialogManagerService
    {
        /// <summary>
        /// Closes every registered dialog and empties the registry.
        /// </summary>
        void CloseAllDialogs();


        void RegisterDialog(IClosableDialog dialog);

        void UnregisterDialog(IClosableDialog dialog);
    }
}
