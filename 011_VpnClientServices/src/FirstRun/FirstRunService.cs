/*
 * Reports whether the client is running for the first time, or for the first time after an update,
 * then deletes the marker files behind those flags. The constructor reads each flag once, from a
 * quirk override or else from a marker file's existence, into init-only properties. A background
 * task then waits for the service connection and asks the remove service to delete both markers,
 * so the flags stay fixed for this process after the files are gone.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Foundation.Common.Data;
using Foundation.Common.Debugging;
using Foundation.Common.Diagnostics;
using Foundation.Sdk;

using NLog;

using Vpn.Client.Services.Remove;
using Foundation.Annotations;
using Foundation.Rpc.Client;


namespace Vpn.Client.Services.FirstRun {
    
    internal sealed class FirstRunService : IFirstRunService {
        
        static readonly ILogger Log = LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Sub-container of the global quirks indexed by "FirstRun". Its entries, named after each
        /// flag, can override the marker-file check.
        /// </summary>
        static readonly QuirkContainer QContainer = ((QuirkContainer)Quirks.Instance)[nameof(FirstRun)];
        
        public bool FirstRun { get; private init; }
        
        public bool FirstRunAfterUpdate { get; private init; }
        
        readonly string _firstRunDirectoryPath;
        
        private readonly IRemoveService _removeService;
        
        private readonly IServiceCommunication _serviceCommunication;
        
        public FirstRunService(IPathCatalog pathCatalog, IRemoveService removeService, IServiceCommunication serviceCommunication) {
            Check.NotNull(pathCatalog, nameof(pathCatalog));
            Check.NotNull(removeService, nameof(removeService));
            Check.NotNull(serviceCommunication, nameof(serviceCommunication));
            
            _firstRunDirectoryPath = GetOncFirstRunDirectoryPath(pathCatalog);
            _removeService = removeService;
            _serviceCommunication = serviceCommunication;
            
            // Flags are read before the cleanup task starts because that task deletes the very
            // files these checks look for.
            this.FirstRun = IsFlagSet(nameof(FirstRun));
            this.FirstRunAfterUpdate = IsFlagSet(nameof(FirstRunAfterUpdate));
            
            // Runs on the thread pool so the constructor is not held up by the up-to-twenty-second
            // service wait.
            Task.Run(CleanFirstRunDirectory);
            Log.Info(@"FirstRun:{0}, FirstRunAfterUpdate:{1}", this.FirstRun, this.FirstRunAfterUpdate);
        }
        
        static string GetOncFirstRunDirectoryPath(IPathCatalog pathCatalog) {
            try {
                return Path.Combine(pathCatalog.ApplicationCommonDataPath, nameof(FirstRun));
            }
            catch (Exception ex) {
                // On failure the error is logged and reported and an empty string is returned, so
                // Path.Combine later yields just the bare file name.
                Log.Error(ex, @"Ошибка формирования пути.");
                ExceptionPolicy.ReportException(ex);
                return string.Empty;
            }
        }
        
        bool IsFlagSet(string value) {
            try {
                var quirk = QContainer.Get<bool?>(value);
                // A non-null quirk value wins outright. Only a null one lets the file decide: for
                // example, quirk null and file present gives true.
                return quirk.Value ?? File.Exists(Path.Combine(_firstRunDirectoryPath, value));
            }
            catch (Exception ex) {
                Log.Error(ex, CultureInfo.InvariantCulture, @"Failed to check exists for file {0}", value);
                ExceptionPolicy.ReportException(ex);
                // Any failure counts as the flag being unset.
                return false;
            }
        }
        
        void CleanFirstRunDirectory() {
            WaitForServiceReady();
            var files = new[] { nameof(FirstRun), nameof(FirstRunAfterUpdate) };
            foreach (var file in files) {
                // Each file has its own try block, so a failure on the first still lets the second
                // be attempted.
                try {
                    var filePath = Path.Combine(_firstRunDirectoryPath, file);
                    if (File.Exists(filePath))
                        _removeService.RemoveFileAsync(filePath).ConfigureAwait(false);
                }
                catch (Exception ex) {
                    Log.Error(ex, @"Failed to remove file {0}", file);
                }
            }
        }
        
        /// <summary>
        /// Polls at most 20 times, one second apart. It returns once the connection is established,
        /// or after about 20 seconds regardless.
        /// </summary>
        void WaitForServiceReady() {
            const int maxProbes = 20;
            for (var i = 0; i < maxProbes; i++) {
                if (_serviceCommunication.IsEstablished)
                    break;
                Thread.Sleep(1000);
            }
        }
    }
}
