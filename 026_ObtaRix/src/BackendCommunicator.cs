/*
 * Bridges managed code to a native uninstall library. uninstallproduct hands the native
 * UninstallProduct call a callback, and the library reports progress through it. Each callback
 * copies the percentage into a public field, turns the message id into display text via
 * getstatusBymessageID, and stores that text in status. Other code learns of progress by polling
 * these two fields, not through events. shutdown forwards a fixed argument to the native restart
 * routine.
 */
namespace ObtaRix
{
    using System.Runtime.InteropServices;

    public class Backendcommunicator
    {
        /// <summary>
        /// This is the signature the native library invokes for each progress report; with the
        /// StdCall imports it is marshalled as a function pointer.
        /// </summary>
        public delegate void SENDUNINSTALLMESSAGETOUI(UninstallProcessStatus uninstallProcessStatus);

        [DllImport("AuUninstall.dll", CallingConvention = CallingConvention.StdCall)]
        static extern bool UninstallProduct(SENDUNINSTALLMESSAGETOUI pSendMessageToUI);

        [DllImport("AuUninstall.dll", CallingConvention = CallingConvention.StdCall)]
        static extern void ShutdownRebootSystem(int iStatus);

        /// <summary>
        /// Keeping the callback in a property leaves the delegate referenced by this object while
        /// the native call may still invoke it.
        /// </summary>
        public SENDUNINSTALLMESSAGETOUI pSendMessageToUI { get; set; }

        /// <summary>
        /// The window's polling loop reads this field, and that loop ends once the callback stores
        /// exactly 100.
        /// </summary>
        public int percentage = 0;
        public string status = "";

        public void uninstallproduct()
        {
            pSendMessageToUI = this.getstatus;
            UninstallProduct(pSendMessageToUI);
        }

        public void shutdown()
        {
            // The 0 is passed through unchanged; the native library decides what it selects.
            ShutdownRebootSystem(0);
        }

        public void getstatus(UninstallProcessStatus uninstallProcessStatus)
        {
            // This only stores values; the window's progress handler reads and displays them
            // later.
            this.percentage = uninstallProcessStatus.iPercentage;
            this.status = getstatusBymessageID(uninstallProcessStatus.iMessageId);
        }

        /// <summary>
        /// Ids 1 to 10 map to stage text, so for example 3 gives "Removing Drivers...". Any other
        /// id matches no case and returns the empty string.
        /// </summary>
        public string getstatusBymessageID(int messageid)
        {
            var muninstallStr = "";
            switch (messageid)
            {
                case 1: muninstallStr = "Removing Driver Protection...";
                    break;
                case 2:
                    muninstallStr = "Removing Services...";
                    break;
                case 3:
                    muninstallStr = "Removing Drivers...";
                    break;
                case 4:
                    muninstallStr = "Killing Processes...";
                    break;
                case 5:
                    muninstallStr = "Unregistering COM Components...";
                    break;
                case 6:
                    muninstallStr = "Removing Registry Keys...";
                    break;
                case 7:
                    muninstallStr = "Removing Shortcut & Start menu Programs...";
                    break;
                case 8:
                    muninstallStr = "Deleting Files & Folders...";
                    break;
                case 9:
                    muninstallStr = "Deleting Backup & Application folders...";
                    break;
                case 10:
                    muninstallStr = "UnInstallation completed";
                    break;
            }
            return muninstallStr;
        }
    }
}

/// <summary>
/// iMessageId : 
/// 1 - Removing Driver Protection
/// 2 – Removing Services
/// 3 – Removing Drivers
/// 4 – Killing Processes
/// 5 - Unregistering COM Components
/// 6 - Removing Registry Keys
/// 7 - Removing Shortcut & Start menu Programs
/// 8 – Deleting Files & Folders
/// 9 – Deleting Backup & Application Folder
/// 10 - UnInstallation Completed
/// </summary>

/// <summary>
/// iPercentage : Cover Change of Percentage
/// </summary>
