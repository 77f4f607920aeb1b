/*
 * Backs the screen shown after the report is saved to disk. It holds the saved file's path in
 * IsPath, which arrives either through the "path" navigation parameter in OnNavigatedTo or through
 * InitializeData. downloadSuccessCommand opens Windows Explorer with that file selected. The
 * command is created by Initialize during construction and is created again by InitializeData.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.Interfaces.Common;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.ViewModels.Base;

namespace DaldaTro.Diagnostics.ViewModels
{
    public class DownloadSuccessViewModel : ValidatableBindableBaseVM<DownloadSuccessViewModel>, IUCDownloadSuccessViewModel
    {
        #region Private variables

        private IEventAggregator _eventAggregator;
        private IRegionManager _regionManager;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private string _isPath;

        #endregion

        #region Commands

        public ICommand downloadSuccessCommand { get; private set; }

        #endregion

        #region Properties
        public string IsPath
        {
            get
            {
                return _isPath;
            }
            set
            {
                SetProperty(ref _isPath, value);
                RaisePropertyChanged(_isPath);
            }
        }
        #endregion
        #region Region Events
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Without the key, IsPath keeps its previous value, so a navigation with no parameters
            // leaves the last path in place.
            if (navigationContext.Parameters.ContainsKey("path"))
            {
                IsPath = navigationContext.Parameters.GetValue<string>("path");
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion
        #region Constructor
        public DownloadSuccessViewModel(IEventAggregator eventAggregator, IRegionManager regionManager, ICommonPopupDialogFactory commonPopupDialogFactory)
        {
            _eventAggregator = eventAggregator;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _regionManager = regionManager;
            Initialize();
        }
        #endregion
        #region Public Methods
        public override void Validate(string propertyName = "") 
        {
        }
        public void InitializeData(string strpath)
        {
            _isPath = strpath;
            IsPath = strpath;
            downloadSuccessCommand = new DelegateCommand(onOpenfolder);

        }
        public void Initialize()
        {
            downloadSuccessCommand = new DelegateCommand(onOpenfolder);
        }

        /// <summary>
        /// Does nothing when the path is null, empty or no longer names an existing file, because
        /// File.Exists returns false in each of these cases. Otherwise explorer.exe receives
        /// /select, followed by the quoted path, e.g. /select,"C:\out\a b.zip". This opens the
        /// containing folder with that file highlighted, and the quotes keep a path with spaces
        /// together as one argument.
        /// </summary>
        private void onOpenfolder()
        {
            if (File.Exists(IsPath))
            {
                Process.Start("explorer.exe", "/select,\"" + IsPath + "\"");
            }
        }
        #endregion
    }
}
