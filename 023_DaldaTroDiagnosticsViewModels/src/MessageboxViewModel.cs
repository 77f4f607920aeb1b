/*
 * Holds a title and a message text for a message box view, exposed with change notification as
 * Messagetitle and ReportMsgStr. The constructor calls Initialize and then passes the two fields
 * to InitializeData. Both fields are still null at that point, so a new instance starts with no
 * title and no message.
 */
using Prism.Events;
using Prism.Regions;
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.ViewModels.Base;
namespace DaldaTro.Diagnostics.ViewModels
{
    public class MessageboxViewModel : ValidatableBindableBaseVM<MessageboxViewModel>, IMessageboxViewModel
    {
        #region Private variables
        private IEventAggregator _eventAggregator;
        private string _reportMsgStr;
        private string _messagetitle;
        private IRegionManager _regionManager;
        #endregion
        #region Properties
        public string ReportMsgStr
        {
            get
            {
                return _reportMsgStr;
            }
            set
            {
                SetProperty(ref _reportMsgStr, value);
            }
        }
        public string Messagetitle
        {
            get
            {
                return _messagetitle;
            }
            set
            {
                SetProperty(ref _messagetitle, value);
            }
        }
        #endregion
        #region Public Methods
        public override void Validate(string propertyName = "")
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            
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
        public MessageboxViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            Initialize();
            InitializeData(_messagetitle, _reportMsgStr);
        }

        public void Initialize()
        {
            ReportMsgStr = _reportMsgStr;
        }

        /// <summary>
        /// Writes the fields directly rather than through the properties, so no PropertyChanged is
        /// raised. A view that is already bound sees the new text only after something else raises
        /// notification for these properties.
        /// </summary>
        public void InitializeData(string msgtitle, string msg)
        {
            _reportMsgStr = msg;
            _messagetitle = msgtitle;
        }

        #endregion
    }
}
