/*
 * Loads the account view's XAML and lets Unity inject an AccountViewModel that becomes the view's
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels;
using Unity;
using Vpn.Client.Interface.Events;
using static ZenneBex.Executable.Services.Api.IdentityGuardHelpers;

namespace ZenneBex.Executable.Views
{
    public partial class AccountView
    {
        public AccountView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The getter casts DataContext, so it throws if DataContext holds another type.
        /// </summary>
        [Dependency]
        internal AccountViewModel ViewModel
        {
            get => (AccountViewModel)DataContext;
            set => DataContext = value;
        }
    }
}
