using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Auth;

#pragma warning disable NUnit1028

namespace ZenneBex.Executable.Views.Auth
{
    public partial class PaywallView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PaywallView"/> class.
        /// </summary>
        public PaywallView()
        {
            // Builds the XAML tree; the view model is attached afterwards by Unity property
            // injection.
            InitializeComponent();
        }

        /// <summary>
        /// The <see cref="PaywallViewModel"/> belonging to this <see cref="UserControl"/>.
        /// </summary>
        [Unity.Dependency]
        internal PaywallViewModel ViewModel
        {
            // DataContext doubles as the backing store, so the XAML bindings and this property
            // always refer to the same object.
            get => (PaywallViewModel)DataContext;
            set => DataContext = value;
        }
    }
}
