using System.Windows;
using System.Windows.Input;
using Prism;
using Prism.Commands;
using Prism.Ioc;

namespace ZenneBex.Executable.Views.Void
{
    /// <summary>
    /// Design-time data context of the dark web scan dialog; Unity replaces it with the dialog's view
    /// model. Its return command, bound statically, closes the dialog that is shown.
    /// </summary>
    public sealed class DarkWebScanDialogVoid
    {
        public static ICommand ReturnCommand { get; } = new DelegateCommand(() =>
            ((PrismApplicationBase)Application.Current).Container.Resolve<Vpn.Client.Services.Dialogs.IDialogService>().DismissDialog());
    }
}
