/*
 * A draggable tool window that announces its own lifetime on the Prism event aggregator as a
 * ModalOpenClose BoolStatusEvent: true when it has loaded, false when it starts closing.
 */
using Prism.Events;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.PubSubEvents;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for USBManagerTools.xaml
    /// </summary>
    public partial class USBManagerTools : Window
    {
        private IEventAggregator _eventAggregator;

        public USBManagerTools(IEventAggregator ea)
        {
            InitializeComponent();
            _eventAggregator = ea;
        }

        private void Closebtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Publishes "ModalOpenClose" so listeners learn when this dialog opens or closes.
        /// </summary>
        private void SendPopupOpenCloseMessage(bool isOpen)
        {
            // With no aggregator, nothing is published and the window still works.
            if (_eventAggregator != null)
                _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent() { EventName = "ModalOpenClose", EventValue = isOpen });
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            SendPopupOpenCloseMessage(true);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Sent from Closing rather than Closed, so the false message goes out before the
            // window is gone; Closebtn_Click reaches here through Close.
            SendPopupOpenCloseMessage(false);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button press starts a drag, since DragMove needs that button held down.
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }
    }
}
