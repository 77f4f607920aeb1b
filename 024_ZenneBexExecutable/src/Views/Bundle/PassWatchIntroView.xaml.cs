/*
 * Code-behind for the PassWatch intro view; Unity injects a PassWatchIntroViewModel through
 * ViewModel, which keeps it as the DataContext that XAML bindings read.
 */
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Bundle;

#pragma warning disable NUnit1028

namespace ZenneBex.Executable.Views.Bundle
{
    public partial class PassWatchIntroView : UserControl
    {
        public PassWatchIntroView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The <see cref="PassWatchIntroViewModel"/> belonging to this <see cref="UserControl"/>.
        /// </summary>
        [Unity.Dependency]
        internal PassWatchIntroViewModel ViewModel
        {
            // Returns null until a DataContext is set, and throws if it holds another type.
            get { return (PassWatchIntroViewModel)DataContext; }
            set { DataContext = value; }
        }
    }
}
