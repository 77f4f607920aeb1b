namespace ZenneBex.Executable.Views.Void
{
    /// <summary>
    /// Design-time data context of the confirmation dialog; Unity replaces it with the dialog's
    /// view model when it builds the view.
    /// </summary>
    public sealed class ConfirmationDialogVoid
    {
    }

    /// <summary>
    /// Design-time data context of the rating dialog; Unity replaces it with the dialog's view model.
    /// </summary>
    public sealed class RatingDialogVoid
    {
    }
}
