/*
 * Code-behind for the support-report popup window, shown by CommonPopupDialogFactory for the
 * "UCSendReport" region. Like Messagebox, it publishes a "ModalOpenClose" BoolStatusEvent through
 * the injected aggregator: true on load and false on close.
 */
using Prism.Events;
using System.ComponentModel;
using System.Windows;
using DaldaTro.Diagnostics.Models.AVModels;
using DaldaTro.Diagnostics.Models.PubSubEvents;

namespace DaldaTro.Diagnostics.Views
{
    /// <summary>
    /// Interaction logic for UDSendSupportReportPopup.xaml
    /// </summary>
    public partial class UDSendSupportReportPopup : Window
    {
        IEventAggregator _eventAggregator;
        public UDSendSupportReportPopup(IEventAggregator ea)
        {
            InitializeComponent();
            _eventAggregator = ea;
        }

        /// <summary>
        /// The cancel path publishes false before Close, and Window_Closing publishes false again.
        /// Listeners get the closed signal twice.
        /// </summary>
        private void btncancel_Click(object sender, RoutedEventArgs e)
        {
            SendPopupOpenCloseMessage(false);
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {

        }
        private void SendPopupOpenCloseMessage(bool isOpen)
        {
            // Nothing is published when the aggregator is null.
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
    }
}
