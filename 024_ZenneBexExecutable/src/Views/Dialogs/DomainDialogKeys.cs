namespace ZenneBex.Executable.Views.Dialogs
{
    /// <summary>The parameter keys that <see cref="ViewModels.Dialogs.AddDomainDialogViewModel"/> reads.</summary>
    public partial class AddDomainDialog
    {
        public const string AddItemActionKey = Constants.OnApplyDomainKey;

        public const string SplitTunnelingSelectionTypeKey = Constants.SplitTunnelingSelectionTypeKey;
    }

    /// <summary>The parameter keys that <see cref="ViewModels.Dialogs.DeleteDomainDialogViewModel"/> reads.</summary>
    public partial class DeleteDomainDialog
    {
        public const string DeleteDomainName = Constants.DomainKey;

        public const string DeleteDomainActionKey = Constants.OnApplyDomainKey;
    }
}
