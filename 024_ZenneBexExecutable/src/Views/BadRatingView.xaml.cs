/*
 * Loads the bad-rating view's XAML and lets Unity inject a BadRatingViewModel as its DataContext.
 */
using System.Windows.Controls;
using Prism.Events;
using ZenneBex.Executable.ViewModels;
using Vpn.Client.Interface.Events;
using Unity;
using System.Windows;

namespace ZenneBex.Executable.Views
{
    public partial class BadRatingView
    {
        public BadRatingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The getter casts DataContext, so any other DataContext type makes it throw.
        /// </summary>
        [Dependency]
        internal BadRatingViewModel ViewModel
        {
            get => (BadRatingViewModel)DataContext;
            set => DataContext = value;
        }
    }
}
