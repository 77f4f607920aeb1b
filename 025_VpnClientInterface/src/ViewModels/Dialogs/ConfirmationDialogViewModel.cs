/*
 * A Prism-navigated confirmation dialog. The caller passes the title, text, optional button
 * labels, a tracking placement and a TaskCompletionSource<bool> under the key constants below.
 * Confirm resolves that task with true and cancel resolves it with false, so the caller can await
 * the user's choice. Each button first records a click event from the UIEventDescription the view
 * passes as the command parameter, then completes the task, then dismisses the dialog.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Prism.Ioc;
using Prism.Mvvm;
using Vpn.Client.Interface.Common;
using Foundation.Annotations;
using Prism.Regions;
using Vpn.Client.Interface.Tracking;

namespace Vpn.Client.Interface.ViewModels.Dialogs
{
    /// <summary>
    /// Represents a view model for a confirmation dialog.
    /// </summary>
    public sealed class ConfirmationDialogViewModel : ClientViewModelBase
    {
        /// <summary>
        /// Callers use these keys to fill the NavigationParameters that OnNavigatedTo reads back.
        /// </summary>
        public const string TitleParameterKey = "_title";
        public const string TextParameterKey = "_text";
        public const string ConfirmLabelParameterKey = "_confirmLabel";
        public const string CancelLabelParameterKey = "_cancelLabel";
        public const string PlacementKey = "_placement";
        public const string ResultTaskCompletionSourceKey = "_resultTaskCompletionSource";

        private string title;
        private string text;
        private string confirmLabel;
        private string cancelLabel;
        private string placement;
        private TaskCompletionSource<bool>? resultTaskCompletionSource;

        /// <summary>
        /// Each read of this property builds a new DelegateCommand. The parameter must be a
        /// UIEventDescription supplied by the view.
        /// </summary>
        public ICommand ConfirmCommand => new DelegateCommand<UIEventDescription>(OnConfirmCommandExecute);

        public ICommand CancelCommand => new DelegateCommand<UIEventDescription>(OnCancelCommandExecute);

        /// <summary>
        /// Gets the title text to be displayed on the confirmation dialog box.
        /// </summary>
        public string Title
        {
            get => title;
            private set => SetProperty(ref title, value);
        }

        /// <summary>
        /// Gets the text to be displayed on the confirmation dialog box.
        /// </summary>
        public string Text
        {
            get => text;
            private set => SetProperty(ref text, value);
        }

        /// <summary>
        /// Gets the label to be displayed on the affirmative button.
        /// </summary>
        public string ConfirmLabel
        {
            get => confirmLabel;
            private set => SetProperty(ref confirmLabel, value);
        }

        /// <summary>
        /// Gets the label to be displayed on the cancel button.
        /// </summary>
        public string CancelLabel
        {
            get => cancelLabel;
            private set => SetProperty(ref cancelLabel, value);
        }

        public string Placement
        {
            get => placement;
            set => SetProperty(ref placement, value);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            Check.NotNull(navigationContext, nameof(navigationContext));

            Title = (string)navigationContext.Parameters[TitleParameterKey];
            Text = (string)navigationContext.Parameters[TextParameterKey];
            // Placement is tracked below even when this key is absent and the value is null.
            Placement = (string)navigationContext.Parameters[PlacementKey];
            // If no label is given, the button falls back to the localized OK text; Cancel works
            // the same way on the next line.
            ConfirmLabel = (string)navigationContext.Parameters[ConfirmLabelParameterKey] ?? LocalizedResources.Button_OK;
            CancelLabel = (string)navigationContext.Parameters[CancelLabelParameterKey] ?? LocalizedResources.Button_Cancel;
            // This is the caller's own completion source, and the caller awaits its task to learn
            // the result.
            resultTaskCompletionSource = (TaskCompletionSource<bool>?)navigationContext.Parameters[ResultTaskCompletionSourceKey];
            TrackUIViewEvent(Placement);
        }
        private void OnConfirmCommandExecute(UIEventDescription eventDescription)
        {
            Confirm(true, eventDescription);
        }

        private void OnCancelCommandExecute(UIEventDescription eventDescription)
        {
            Confirm(false, eventDescription);
        }
        /// <summary>
        /// The result task is only completed after tracking runs. Dismissal comes last, after the
        /// awaiting caller has been given its result.
        /// </summary>
        private void Confirm(bool result, UIEventDescription eventDescription)
        {
            TrackUIClickEvent(eventDescription);
            // This requires that navigation supplied a completion source. SetResult throws if the
            // task is already completed.
            resultTaskCompletionSource!.SetResult(result);
            DialogService.DismissDialog();
        }
    }
}
