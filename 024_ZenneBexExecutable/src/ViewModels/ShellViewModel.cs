/*
 * Relays main window lifecycle commands (activated, closed, loaded) to the rest of the client as
 * events published on the event aggregator. It also exposes the tray icon view model for binding.
 * The navigation service is resolved from the container only when the window loads, and the
 * debug-screen command uses it, so that command relies on the loaded command having run first.
 */
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Common.Debugging;
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using ZenneBex.Executable.Views.Diagnostics;
using Vpn.Client.Infrastructure;
using Vpn.Client.Interface.Events.MainWindow;
using Vpn.Client.Interface.Extensions;
using DebugView = ZenneBex.Executable.Views.Diagnostics.DebugView;

namespace ZenneBex.Executable.ViewModels
{
    public sealed class ShellViewModel : ViewModelBase
    {
        private readonly IContainerProvider _containerProvider;

        /// <summary>
        /// Null until WindowLoadedCommand runs, and set from the container at that point.
        /// </summary>
        private Vpn.Client.Infrastructure.Navigation.INavigationService _navigationService;

        private NotifyIconViewModel _notifyIconViewModel;

        public ShellViewModel(IContainerProvider containerProvider, NotifyIconViewModel notifyIconViewModel)
        {
            _containerProvider = Check.NotNull(containerProvider, "containerProvider");
            NotifyIconViewModel = Check.NotNull(notifyIconViewModel, "notifyIconViewModel");
        }

        public NotifyIconViewModel NotifyIconViewModel
        {
            get => _notifyIconViewModel;
            internal set => _notifyIconViewModel = value;
        }

        public ICommand WindowActivatedCommand => new DelegateCommand(() =>
        {
            EventAggregator.GetEvent<MainWindowActivatedEvent>().Publish();
        });

        public ICommand WindowClosedCommand => new DelegateCommand(() =>
        {
            EventAggregator.GetEvent<MainWindowClosedEvent>().Publish();
        });

        public ICommand WindowLoadedCommand => new DelegateCommand(() =>
        {
            EventAggregator.GetEvent<MainWindowLoadedEvent>().Publish();

            _navigationService = _containerProvider.Resolve<Vpn.Client.Infrastructure.Navigation.INavigationService>();
        });

        public ICommand NavigateToDebugScreenCommand => new DelegateCommand(() =>
        {
            // The debug view is opened only when the diagnostics quirk is enabled; otherwise the
            // command does nothing.
            if (Quirks.Instance.Get<bool>("diagnostics").Value)
            {
                _navigationService.NavigateTo<DebugView>();
            }
        });
    }
}
