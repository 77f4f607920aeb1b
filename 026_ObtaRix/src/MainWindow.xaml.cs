/*
 * Drives the uninstaller window. A named mutex limits it to one running instance, and the OK
 * button starts two background workers. One worker makes the blocking native uninstall call. The
 * other polls the shared Backendcommunicator every 100 ms and raises progress reports, so the UI
 * thread can copy percentage and status into the bar and text. When polling sees 100, the
 * completion handler turns the window into a restart prompt and sets isuninstall, so the next OK
 * click restarts through the native library. Cancel kills the process.
 */
namespace ObtaRix
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;


    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// One instance is shared by both workers and the UI handlers; its percentage and status
        /// fields carry progress from the native callback to the screen.
        /// </summary>
        private Backendcommunicator backendcommunicator = new Backendcommunicator();
        /// <summary>
        /// False until the uninstall finishes; true turns the OK button into a restart trigger.
        /// </summary>
        public bool isuninstall=false;
        /// <summary>
        /// Stored in a field so the mutex object stays referenced for the window's lifetime.
        /// </summary>
        private Mutex _myMutex;

        public MainWindow()
        {
            // Use a named Mutex to determine whether the uninstaller is
            // already running. The variable isAnotherInstanceOpen is true
            // when this instance created the mutex, false otherwise.
            bool isAnotherInstanceOpen;

            // Passing true requests initial ownership. A second launch finds the name taken and
            // gets false back.
            _myMutex = new Mutex(true, "DaldaTro-Uninstallation",
                out isAnotherInstanceOpen);
            if (!isAnotherInstanceOpen)
            {
                // Close is requested here, but with no return the constructor still goes on to
                // InitializeComponent.
                Close();
            }

            InitializeComponent();
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a pool thread. Only a stored value of 100 ends the loop, and that lets
            // RunWorkerCompleted fire.
            while (backendcommunicator.percentage != 100) // Until uninstallation is complete.
            {
                (sender as BackgroundWorker).ReportProgress(1); // Report incremental progress.
                System.Threading.Thread.Sleep(100); // Polling interval.
            }
        }

        private void worker_DoWorkloadDLL(object sender, DoWorkEventArgs e)
        {
            // This blocks the worker's thread for the whole native uninstall; progress arrives
            // through the callback, not through this call.
            backendcommunicator.uninstallproduct();
        }

        /// <summary>
        /// BackgroundWorker raises this on the UI thread after polling ends, so controls can be
        /// changed directly.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            
            btnOK.Visibility = Visibility.Visible;
            btncancel.Visibility = Visibility.Visible;
            checkUnimnstaller.Visibility = Visibility.Visible;
            probruninstall.Visibility = Visibility.Hidden;
            txtfilestatus.Visibility = Visibility.Hidden;
            percentage.Visibility = Visibility.Hidden;
            // From here on, btnOK_Click takes the restart branch.
            isuninstall = true;
            Closebtn.IsEnabled = true;
            btnOK.Content = "Restart now";
            btncancel.Content = "Restart later";
            checkUnimnstaller.Text = "Uninstallation Completed. Please restart your system";
            
        }

        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The reported value 1 is ignored; each report re-reads the shared fields, so
            // percentage 45 sets the bar to 45 and the text to "45%".
            probruninstall.Value = backendcommunicator.percentage;
            txtfilestatus.Text = backendcommunicator.status;
            percentage.Text = backendcommunicator.percentage.ToString() + "%";
        }

        private void Closebtn_Click(object sender, RoutedEventArgs e)
        {
              Close();
        }

        private void minimise_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The first click starts uninstalling; after completion the same button restarts.
            if (!isuninstall)
            {
                probruninstall.Visibility = Visibility.Visible;
                txtfilestatus.Visibility = Visibility.Visible;
                percentage.Visibility = Visibility.Visible;
                btnOK.Visibility = Visibility.Hidden;
                btncancel.Visibility = Visibility.Hidden;
                checkUnimnstaller.Visibility = Visibility.Hidden;
                // Disabled while the uninstall runs and enabled again by the completion handler.
                Closebtn.IsEnabled = false;
                BackgroundWorker worker = new BackgroundWorker
                {
                    // Specify that the control supports progress reports. This is important.
                    WorkerReportsProgress = true
                };

                // Hook up the appropriate events.
                worker.DoWork += new DoWorkEventHandler(worker_DoWork);
                worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);

                // Begin the work.
                worker.RunWorkerAsync();

                // A separate worker runs the blocking native call, so that call cannot stall the
                // polling loop or the UI.
                BackgroundWorker loaddll = new BackgroundWorker();
                loaddll.DoWork += new DoWorkEventHandler(worker_DoWorkloadDLL);
                loaddll.RunWorkerCompleted += (s, args) =>
                {
                    // Exceptions from the native call, such as a failure to load the library,
                    // surface here and are only shown in a message box.
                    if (args.Error != null)
                    {
                        MessageBox.Show(args.Error.Message);
                    }
                };
                loaddll.RunWorkerAsync();
            }
            else
            {
                // Reached only after completion, when the button reads "Restart now".
                backendcommunicator.shutdown();
            }
        }

        private void btncancel_Click(object sender, RoutedEventArgs e)
        {
            // Killing the process ends it at once, along with its worker threads and any native
            // call still in progress.
            Process.GetCurrentProcess().Kill();
        }
    }

}
