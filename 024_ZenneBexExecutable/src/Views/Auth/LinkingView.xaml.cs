/*
 * Code-behind for the linking view that holds a LinkingViewModel injected by Unity as its
 * DataContext, so XAML bindings resolve against that view model.
 */
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Auth;

#pragma warning disable NUnit1028

namespace ZenneBex.Executable.Views.Auth
{
    public partial class LinkingView : UserControl
    {
        public LinkingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The <see cref="LinkingViewModel"/> belonging to this <see cref="UserControl"/>.
        /// </summary>
        [Unity.Dependency]
        internal LinkingViewModel ViewModel
        {
            // An explicit cast, so this throws if DataContext holds another type.
            get => (LinkingViewModel)DataContext;
            set => DataContext = value;
        }
    }
}
