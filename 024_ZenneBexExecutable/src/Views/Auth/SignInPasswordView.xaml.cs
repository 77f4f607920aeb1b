/*
 * Code-behind for the password sign-in view; Unity injects a SignInPasswordViewModel through the
 * ViewModel property, which stores it as the DataContext used by XAML bindings.
 */
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Auth;

#pragma warning disable NUnit1028

namespace ZenneBex.Executable.Views.Auth
{
    public partial class SignInPasswordView : UserControl
    {
        public SignInPasswordView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The <see cref="SignInPasswordViewModel"/> belonging to this <see cref="UserControl"/>.
        /// </summary>
        [Unity.Dependency]
        internal SignInPasswordViewModel ViewModel
        {
            // Returns null while no DataContext is set, and throws if it holds another type.
            get { return (SignInPasswordViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
