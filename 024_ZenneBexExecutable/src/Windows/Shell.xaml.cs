/*
 * Code-behind for the main window. Unity injects the view model and the event aggregator. OnLoaded
 * subscribes to five main-window events, with handlers that hide, minimize, show or toggle the
 * window on the UI thread, and all the tokens are bundled into one disposable. ShellOnClosed
 * releases that bundle. A left-button press anywhere handled by ShellWindow_MouseLeftButtonDown
 * drags the window.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Foundation.Common;
using Prism.Events;
using ZenneBex.Executable.ViewModels;
using Unity;
using Vpn.Client.Interface.Events;
using Vpn.Client.Interface.Events.MainWindow;

namespace ZenneBex.Executable.Windows
{
    public sealed partial class Shell
    {
        /// <summary>
        /// This holds every event subscription as one disposable; it is null until subscribing and
        /// again after unsubscribing.
        /// </summary>
        private IDisposable _shellSubscriptions;

        public Shell()
        {
            InitializeComponent();
        }

        [Dependency]
        internal ShellViewModel ViewModel
        {
            get => (ShellViewModel)DataContext;
            set => DataContext = value;
        }

        [Dependency]
        internal IEventAggregator EventAggregator { get; set; }

        private void OnLoaded(object _, RoutedEventArgs __)
        {
            SubscribeToShellEvents();
        }

        private void SubscribeToShellEvents()
        {
            // Earlier subscriptions are disposed first, so a second load does not run each handler
            // twice.
            _shellSubscriptions?.Dispose();

            // ThreadOption.UIThread dispatches each handler to the UI thread, which is required
            // because they change window state. ApplicationExitEvent only hides the window here.
            _shellSubscriptions = Disposable.Create(
                EventAggregator.GetEvent<ApplicationExitEvent>()
                    .Subscribe(HideWindow, ThreadOption.UIThread),
                EventAggregator.GetEvent<HideMainWindowEvent>()
                    .Subscribe(HideWindow, ThreadOption.UIThread),
                EventAggregator.GetEvent<MinimizeMainWindowEvent>()
                    .Subscribe(Minimize, ThreadOption.UIThread),
                EventAggregator.GetEvent<ShowAndActivateMainWindowEvent>()
                    .Subscribe(ShowAndActivate, ThreadOption.UIThread),
                EventAggregator.GetEvent<SwitchMainWindowVisibilityEvent>()
                    .Subscribe(SwitchVisibility, ThreadOption.UIThread));
        }

        private void Minimize()
        {
            WindowState = WindowState.Minimized;
        }

        private void HideWindow()
        {
            this.Hide();
        }

        private void ShowAndActivate()
        {
            this.Show();

            // Setting Normal restores the window if it was minimized, since Show alone leaves it
            // minimized.
            WindowState = WindowState.Normal;
            this.Activate();

            // Switching Topmost on and then off brings the window in front of others without
            // keeping it pinned above them.
            this.Topmost = true;
            this.Topmost = false;
        }

        private void SwitchVisibility()
        {
            // A visible window is hidden; a hidden or closed-to-tray window is shown and
            // activated.
            if (IsVisible)
                HideWindow();
            else
                ShowAndActivate();
        }

        private void ShellOnClosed(object _, EventArgs __)
        {
            UnsubscribeFromShellEvents();
        }

        private void UnsubscribeFromShellEvents()
        {
            _shellSubscriptions?.Dispose();
            // Nulling the field means a later subscribe or unsubscribe skips the already disposed
            // bundle.
            _shellSubscriptions = null;
        }

        private void ShellWindow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The event is marked handled before DragMove, so the press is not passed on to other
            // handlers while the window drags.
            e.Handled = true;
            this.DragMove();
        }
    }
}
