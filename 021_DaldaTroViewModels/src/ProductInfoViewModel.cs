/*
 * Reads product version strings from the backend once, at construction, into bindable properties,
 * and offers a command that starts a diagnostics executable from the application's own folder. The
 * constructor stores its services and then calls Initialize, which creates the command and fetches
 * the version data. Navigating to the view again does not reload the values, because the
 * navigation callbacks do nothing.
 */
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models.ComModels;
using DaldaTro.ViewModels.Base;

namespace DaldaTro.ViewModels
{
    public class ProductInfoViewModel : ValidatableBindableBaseVM<ProductInfoViewModel>, IProductInfoViewModel, INavigationAware
    {
        private readonly IDialogService _dialogService;
        private readonly ICommonPopupDialogFactory _commonPopupDialogFactory;
        private readonly IDaldaTroResourceManager _resourceManager;
        IBackendCommunicator _backendCommunicator;
        public ProductInfoViewModel(IDialogService dialogService, ICommonPopupDialogFactory commonPopupDialogFactory, IDaldaTroResourceManager resourceManager, IBackendCommunicator backendCommunicator)
        {
            _dialogService = dialogService;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _resourceManager = resourceManager;
            _backendCommunicator = backendCommunicator;
            // Initialize runs last so that the backend communicator is already assigned when
            // GetProductInfo calls it.
            Initialize();
        }

        private void Initialize()
        {
            OpenDiagnosticView = new DelegateCommand(OnOpenDiagnosticView);
            GetProductInfo();
        }
        private void OnOpenDiagnosticView()
        {
            try
            {
                // The path is built from the directory of the current process's main module. For
                // example, a program at C:\App\Main.exe gives C:\App\AuDiagnostics.exe. Joining
                // with a literal backslash assumes a Windows path.
                Process.Start(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + @"\AuDiagnostics.exe");
            }
            catch (Exception ex)
            {
                 // Any launch failure, such as a missing file, is shown as a toast with the
                 // exception message instead of escaping the command handler.
                 _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Information);
            }
        }

        private void ShowDiagnosticViewDialog()
        {
            _dialogService.ShowDialog("DiagnosticView");
        }

        /// <summary>
        /// Returning true lets Prism reuse this instance on every navigation to the view instead of
        /// creating a new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }


        public ICommand OpenDiagnosticView { get; private set; }
        private string _coreScanEngineVersion;

        public string CoreScanEngineVersion
        {
            get { return _coreScanEngineVersion; }
            set { SetProperty(ref _coreScanEngineVersion, value); }
        }

        private string _virusScanEngineVersion;

        public string VirusScanEngineVersion
        {
            get { return _virusScanEngineVersion; }
            set { SetProperty(ref _virusScanEngineVersion, value); }
        }

        private string _threatDefinitionVersion;

        public string ThreatDefinitionVersion
        {
            get { return _threatDefinitionVersion; }
            set { SetProperty(ref _threatDefinitionVersion, value); }
        }

        private string _updateVersion;

        public string UpdateVersion
        {
            get { return _updateVersion; }
            set { SetProperty(ref _updateVersion, value); }
        }

        private string _lastLiveUpdateVersion;

        public string LastLiveUpdateVersion
        {
            get { return _lastLiveUpdateVersion; }
            set { SetProperty(ref _lastLiveUpdateVersion, value); }
        }

        private string _firstPriorityVersion;

        public string FirstPriorityVersion
        {
            get { return _firstPriorityVersion; }
            set { SetProperty(ref _firstPriorityVersion, value); }
        }


       
        private void GetProductInfo()
        {
            // GetProdInformation takes the object by ref, so it may fill it in or replace it; the
            // properties below are read from whatever it leaves there.
            ProductInfo productInfo = new ProductInfo();
            _backendCommunicator.GetProdInformation(ref productInfo);

            // Each assignment goes through SetProperty, which raises a change notification only
            // when the new value differs from the stored one.
            CoreScanEngineVersion = productInfo.CoreScanEngineVer;
            VirusScanEngineVersion = productInfo.VirusScanEngineVer;
            ThreatDefinitionVersion = productInfo.ThreatDefinationVer;
            UpdateVersion = productInfo.UpdateVer;
            LastLiveUpdateVersion = productInfo.LastLiveUpdate;
            FirstPriorityVersion = productInfo.FirstPriorityVer;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {

        }

        public override void Validate(string propertyName = "")
        {
        }

    }
}
