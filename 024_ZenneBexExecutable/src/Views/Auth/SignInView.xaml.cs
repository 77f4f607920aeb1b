/*
 * Code-behind for the sign-in view; Unity injects a SignInViewModel through ViewModel, which
 * stores it in DataContext for the XAML bindings.
 */
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Auth;

#pragma warning disable NUnit1028

namespace ZenneBex.Executable.Views.Auth
{
    public partial class SignInView : UserControl
    {
        public SignInView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The <see cref="SignInViewModel"/> belonging to this <see cref="UserControl"/>.
        /// </summary>
        [Unity.Dependency]
        internal SignInViewModel ViewModel
        {
            // The cast fails with an exception if DataContext was set to another type.
            get => (SignInViewModel)DataContext;
            set => DataContext = value;
        }
    }
}
