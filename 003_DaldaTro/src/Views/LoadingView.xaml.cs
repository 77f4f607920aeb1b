using System.Windows;
using System.Windows.Controls;

namespace DaldaTro.Views
{
    /// <summary>
    /// Interaction logic for LoadingView.xaml
    /// </summary>
    public partial class LoadingView : UserControl
    {
        #region Private variable 
        /// <summary>
        /// Defaults to false, so the header buttons start hidden until a binding or setter turns
        /// them on.
        /// </summary>
        public static readonly DependencyProperty ShowHeaderButtonsProperty = DependencyProperty.Register(nameof(ShowHeaderButtons), typeof(bool), typeof(LoadingView), new FrameworkPropertyMetadata(default(bool)));
        #endregion

        #region Public Property
        public bool ShowHeaderButtons
        {
            // Bindings and XAML bypass this wrapper, so it must do nothing beyond GetValue and
            // SetValue.
            get => (bool)GetValue(ShowHeaderButtonsProperty);
            set => SetValue(ShowHeaderButtonsProperty, value);
        }

        #endregion Public Property      

        /// <summary>
        /// Initializes new instance of <see cref="LoadingView"/> class.
        /// </summary>
        public LoadingView()
        {
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// Handles click event of minimize button.
        /// </summary>
        /// <param name="sender">sender as <see cref="object"/>.</param>
        /// <param name="e">Routed event args.</param>
        private void Minimizebtn_Click(object sender, RoutedEventArgs e)
        {
            // Acts on the application's main window, not on the window hosting this control.
            if (Application.Current.MainWindow.WindowState == WindowState.Normal)
            {
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }
            else if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
            {
                Application.Current.MainWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Handles click event of close button.
        /// </summary>
        /// <param name="sender">sender as <see cref="object"/>.</param>
        /// <param name="e">Routed event args.</param>
        private void Closebtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes the main window no matter which window holds this view.
            Application.Current.MainWindow.Close();
        }
        #endregion
    }
}
