using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Automation;
using System.Windows.Controls;
using Prism.Regions;
using DaldaTro.Interfaces.Common;
using DaldaTro.Models.Common;
using DaldaTro.ViewModels;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using DaldaTro.Views;
using static System.Net.Mime.MediaTypeNames;

namespace DaldaTro;
/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow : Window
{
    private bool _isCultureSet = false;
    private bool _isFirstTime = true;
    private bool _isUILoaded = false;
    private IDaldaTroResourceManager _resourceManager;
    private ICommonPopupDialogFactory _commonPopupDialogFactory;
    public MainWindow(IDaldaTroResourceManager daldaTroResourceManager, ICommonPopupDialogFactory commonPopupDialogFactory)
    {
        _resourceManager = daldaTroResourceManager;
        _commonPopupDialogFactory = commonPopupDialogFactory;
        InitializeComponent();
        // Handler is attached per window; a second MainWindow would add a second subscription.
        AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
    }

    private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
        e.ToString();
    }

    #region Drag and Resize

    /// <summary>Moves the window while the left mouse button is held down.</summary>
    /// <param name="e">The event data for the System.Windows.Input.Mouse.MouseDown event.</param>
    private void Window_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left) DragMove();
    }
    #endregion

    #region Windows control
    /// <summary>
    /// Event raised when the minimize button is clicked. Minimizes the window when it is in normal or maximized state.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Minimizebtn_Click(object sender, RoutedEventArgs e)
    {
        if (this.WindowState == WindowState.Normal)
        {
            this.WindowState = WindowState.Minimized;
        }
        else if (this.WindowState == WindowState.Maximized)
        {
            this.WindowState = WindowState.Minimized;
        }
    }


    /// <summary>
    /// on click to close button of the main window; asks for confirmation while a scan is running.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Closebtn_Click(object sender, RoutedEventArgs e)
    {
        // Assumes DataContext is DaldaTroViewModel; any other DataContext throws here.
        if (((DaldaTroViewModel)DataContext).IsScanningOn)
        {
            var title = _resourceManager.GetResourceValue("Main_Close_Button_Confirmation_Header");
            var body = _resourceManager.GetResourceValue("Main_Close_Button_Confirmation");
            var cancel = _resourceManager.GetResourceValue("Cancel_Button_Confirmationbox");
            var okay = _resourceManager.GetResourceValue("Live_Update_ConfirmationPopup_OkButton");

            // 440 and 200 are passed on as the popup size; closing goes ahead only when the user
            // confirms.
            if (_commonPopupDialogFactory.ShowConfirmationPopup(title, body, cancel, okay, 440, 200))
            {
                Close();
            }
        }
        else
        {
            Close();
        }
    }
    #endregion


    private void mainWindow_Closed(object sender, EventArgs e)
    {
        // Only notifies the backend if Loaded ran; a window closed before loading never called
        // LaunchUI.
        if(_isUILoaded)
        {
            ((DaldaTroViewModel)DataContext).BackendCommunicator.ShutDownRecoveryScanner();
            ((DaldaTroViewModel)DataContext).BackendCommunicator.CloseUI();
        }
    }

    private void mainWindow_Loaded(object sender, RoutedEventArgs e)
    {
        ((DaldaTroViewModel)DataContext).BackendCommunicator.LaunchUI();
        _isUILoaded = true;
    }

    private void NotificationControlView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // The first DataContext change is ignored so the notification shows only on later changes.
        if (_isFirstTime)
        {
            _isFirstTime = false;
            return;
        }
        notificationControlView.Visibility = Visibility.Visible;
    }

    private void Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        try
        {
            // _isCultureSet is false on the first selection, which comes from the initial binding
            // at start-up.
            if (this.DataContext is DaldaTroViewModel _daldaTroViewModel && _isCultureSet)
            {
                IRegionManager regionManager = _daldaTroViewModel.RegionManager;
                var views = regionManager.Regions["MainContentRegion"].ActiveViews;
                var l = views.Count();
                var equalsl = regionManager.Regions["MainContentRegion"].Equals(views);
            }

            var currentSelectedLanguage = (this.DataContext as DaldaTroViewModel).SelectedLanguage;
            if (currentSelectedLanguage != null)
            {
                // DefaultThreadCurrentCulture affects threads created afterwards; threads already
                // running keep their culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo(currentSelectedLanguage.Code);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(currentSelectedLanguage.Code);
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(currentSelectedLanguage.Code);
            }

            // Later selections save the language; the first one only applies it and checks for a
            // startup scan.
            if (this.DataContext is DaldaTroViewModel _daldaTroLangViewModel && _isCultureSet)
                _daldaTroLangViewModel.SetAppLanguage(currentSelectedLanguage);
            else // first selection at startup: start a scheduled or automatic scan when requested
            {
                //get all the command arguments passed, if a schedular quick, full or auto scan arg is found, start the scan
                var arguments = System.Environment.GetCommandLineArgs();
                // Arguments are joined without separators, so a flag is matched anywhere in the
                // joined text, the executable path included.
                var strCommands = "";
                int argumentsLength = arguments.Length;
                for (var i = 0; i < argumentsLength; i++)
                {
                    strCommands += arguments[i];
                }
                
                // The executable path alone is usually longer than two characters, so the flag
                // checks below make the real decision.
                if (arguments != null && strCommands.Length > 2) // any command passed at startup
                {
                    if (strCommands.Contains("-SCHEDULARQUICK") || strCommands.Contains("-SCHEDULARFULL") || strCommands.Contains("-AUTOSCAN"))
                    {
                        ProcessScanAtStart();
                    }
                }
            }
            
            if(DataContext is DaldaTroViewModel _daldaTroVMModel)
            {
                _daldaTroVMModel.LoadMenuItemNames();
            }

            // Set last; if anything above throws, the next selection is treated as the first again
            // and can start a scan.
            _isCultureSet = true;
        }
        catch (Exception ex)
        {
            System.Windows.MessageBox.Show(ex.Message);
        }

    }
	
	private void ProcessScanAtStart()
    {
        // Clicks the scan menu item through UI automation so that the menu's own handlers run;
        // throws if the item does not support the Invoke pattern.
        var menuScanOptionsAP = new MenuItemAutomationPeer(leftSideMenu.mnuScanOptions);
        var mp = menuScanOptionsAP.GetPattern(PatternInterface.Invoke) as IInvokeProvider;
        mp.Invoke(); //Clicks the scan options menu item, which performs the scan
    }
}
