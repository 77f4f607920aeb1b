/*
 * Shows a dialog whose type must be a WPF UserControl, with optional Prism navigation parameters
 * and a close callback, and dismisses it.
 */
using System;
using Prism.Regions;
using System.Windows.Controls;

namespace Vpn.Client.Services.Dialogs
{
    public interface IDialogService
    {
        void Show<TDialog>(NavigationParameters parameters = null, Action onCloseDialog = null)
          where TDialog : UserControl;
        
        void DismissDialog();
    }
}
