/*
 * Code-behind for a modal message window that tells the rest of the app when it opens and closes.
 * It publishes a "ModalOpenClose" BoolStatusEvent through the injected aggregator: true when
 * loaded and false when closing.
 */
using Prism.Events;
using System.ComponentModel;
using System.Windows;
using DaldaTro.Diagnostics.Models.AVModels;
using DaldaTro.Diagnostics.Models.PubSubEvents;

namespace DaldaTro.Diagnostics.Views
{
    /// <summary>
    /// Interaction logic for Messagebox.xaml
    /// </summary>
    public partial class Messagebox : Window
    {
        IEventAggregator _eventAggregator;
        public Messagebox(IEventAggregator ea)
        {
            InitializeComponent();
            _eventAggregator = ea;
        }

        /// <summary>
        /// Publishes false, then Close triggers Window_Closing, which publishes false again.
        /// Subscribers therefore see two closed signals for a button close.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SendPopupOpenCloseMessage(false);
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SendPopupOpenCloseMessage(true);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            SendPopupOpenCloseMessage(false);
        }

        private void SendPopupOpenCloseMessage(bool isOpen)
        {
            // With a null aggregator, the null-conditional skips publishing, and the window still
            // works.
            _eventAggregator?.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent() { EventName = "ModalOpenClose", EventValue = isOpen });
        }
    }
}
