/*
 * An alert with one extra button. The base class sets the message and tracks the view, then this
 * class reads the button's caption and command from the same navigation parameters.
 */
using Foundation.Annotations;
using Prism.Regions;
using System.Windows.Input;

namespace Vpn.Client.Interface.ViewModels.Dialogs
{
    public class ActionAlertViewModel : AlertViewModel
    {
        private string _actionTitle;
        private ICommand _actionCommand;

        public string ActionTitle
        {
            get => _actionTitle;
            private set => SetProperty(ref _actionTitle, value);
        }

        public ICommand ActionCommand
        {
            get => _actionCommand;
            private set => SetProperty(ref _actionCommand, value);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Check.NotNull(navigationContext, nameof(navigationContext));

            base.OnNavigatedTo(navigationContext);

            // These are hard casts, so a value of another type under either key throws rather than
            // becoming null.
            ActionTitle = (string)navigationContext.Parameters[@"_actionTitle"];
            ActionCommand = (ICommand)navigationContext.Parameters[@"_action"];
        }
    }
}
