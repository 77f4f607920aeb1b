/*
 * A draggable window that reports its own opening and closing through the Prism event aggregator.
 * Loading publishes a "ModalOpenClose" status of true, and closing publishes false. The close
 * button calls Close, which raises Closing, so it also sends the false message.
 */
using Prism.Events;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.PubSubEvents;

namespace DaldaTro
{
    /// <summary>
    /// Interaction logic for Extension.xaml
    /// </summary>
    public partial class Extension : Window
    {
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// The aggregator may be null; the window still works but publishes nothing.
        /// </summary>
        public Extension(IEventAggregator ea)
        {
            InitializeComponent();
            _eventAggregator = ea;
        }

      
        private void Closebtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void SendPopupOpenCloseMessage(bool isOpen)
        {
            if (_eventAggregator != null)
            {
                // Each call builds a fresh payload that pairs the fixed name with the open flag.
                var evt = _eventAggregator.GetEvent<BoolStatusEventMessage>();
                var sts = new BoolStatusEvent();
                sts.EventName = "ModalOpenClose";
                sts.EventValue = isOpen;
                evt.Publish(sts);
            }
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.SendPopupOpenCloseMessage(true);
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.SendPopupOpenCloseMessage(false);
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove requires the left button to be down, so other buttons are skipped.
            if (e.ChangedButton == MouseButton.Left)
            {
                // Begin dragging the window
                this.DragMove();
            }
        }
    }
}
