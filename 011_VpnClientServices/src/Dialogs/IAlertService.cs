/*
 * Shows error or success alerts at a named placement; the action variant also takes an action
 * title and a WPF ICommand.
 */
using System.Windows.Input;

namespace Vpn.Client.Services.Dialogs
{
    public interface IAlertService
    {
        void ShowError(string message, string placement);

        void ShowErrorWithAction(string message, string actionTitle, ICommand actionCommand, string placement);

        void ShowSuccess(string message, string placement);
    }
}
