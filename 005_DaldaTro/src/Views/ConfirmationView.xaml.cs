/*
 * A modal yes/no window that reports its open and closed state on the event aggregator as
 * ModalOpenClose and returns the user's choice through DialogResult.
 */
using Prism.Events;
using System.ComponentModel;
using System.Windows;
using DaldaTro.Diagnostics.Models.AVModels;
using DaldaTro.Diagnostics.Models.PubSubEvents;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for ConfirmationView.xaml: the yes/no dialog of
    /// CommonPopupDialogFactory.ShowConfirmationPopup, bound to a ConfirmationMessageContent.
    /// </summary>
    public partial class ConfirmationView : Window
    {
        IEventAggregator _eventAggregator;

        public ConfirmationView(IEventAggregator ea)
        {
            InitializeComponent();
            _eventAggregator = ea;
        }

        private void SendPopupOpenCloseMessage(bool isOpen)
        {
            // The null-conditional skips publishing when no aggregator was injected.
            _eventAggregator?.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent() { EventName = "ModalOpenClose", EventValue = isOpen });
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SendPopupOpenCloseMessage(true);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            SendPopupOpenCloseMessage(false);
        }

        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window shown with ShowDialog closes it, so Window_Closing
            // then publishes false; No returns false and Yes returns true.
            DialogResult = false;
        }

        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
