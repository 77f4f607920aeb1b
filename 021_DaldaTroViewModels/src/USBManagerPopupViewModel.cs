using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels.Base;

namespace DaldaTro.ViewModels
{
    public class USBManagerPopupViewModel : ValidatableBindableBaseVM<USBManagerPopupViewModel>, IUSBManagerPopupViewModel, INavigationAware
    {
        /// <summary>
        /// This fileds are used to track dependencies
        /// </summary>
        private IBackendCommunicator _backendCommunicator;
        private IEventAggregator _eventAggregator;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private IDaldaTroResourceManager _resourceManager;
        private string _usbNameStr;
        private USBManagerEntity _usbList;
        private USBManagerSettingEntity _usbSettingList;
        private ObservableCollection<USBManagerEntity> _uSBManagerEntity;
        private bool _isAddWhitelistOn;

        /// <summary>
        /// This property is used to set USB name
        /// </summary>
        public string USBNameStr
        {
            get { return _usbNameStr; }
            set { SetProperty(ref _usbNameStr, value); }
        }

        /// <summary>
        /// This property is used to get list of USB
        /// </summary>
        public USBManagerEntity USBList
        {
            get { return _usbList; }
            set { SetProperty(ref _usbList, value); }
        }

        /// <summary>
        /// This property is used to set USB list
        /// </summary>
        public USBManagerSettingEntity USBSettingList
        {
            get { return _usbSettingList; }
            set { SetProperty(ref _usbSettingList, value); }
        }

        /// <summary>
        /// This property is used to set usb entity
        /// </summary>
        public ObservableCollection<USBManagerEntity> USBManagerEntity
        {
            get { return _uSBManagerEntity; }
            set { SetProperty(ref _uSBManagerEntity, value); }
        }

        /// <summary>
        /// This property is used add to whitelist
        /// </summary>
        public bool IsAddWhitelistOn
        {
            get => _isAddWhitelistOn;

            set
            {
                // Setting the flag always publishes "USBAddWhitelistUpdate", even when the new
                // value equals the old one, because the publish is not gated on SetProperty's
                // result.
                SetProperty(ref _isAddWhitelistOn, value);
                RaiseScanningOnUpdateEvent();
            }
        }

        /// <summary>
        /// This method is used to raise the add to whitelist update event
        /// </summary>
        private void RaiseScanningOnUpdateEvent()
        {
            // Subscribers receive only the name and the current flag value; the event carries no
            // USB details.
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent
            {
                EventName = "USBAddWhitelistUpdate",
                EventValue = IsAddWhitelistOn
            });
        }

        /// <summary>
        /// Gets the command that adds the selected USB to the whitelist.
        /// </summary>
        public ICommand AddWhitelistUSBCommand { get; private set; }

        /// <summary>
        /// Constructor for the USBManagerPopupViewModel
        /// </summary>
        public USBManagerPopupViewModel(IBackendCommunicator backendCommunicator
            , IEventAggregator eventAggregator
            , ICommonPopupDialogFactory commonPopupDialogFactory
            , IDaldaTroResourceManager resourceManager)
        {
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _resourceManager = resourceManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            // Commands must exist before any view binds, so Initialize runs inside the constructor
            // rather than waiting for navigation.
            Initialize();
        }


        /// <summary>
        /// This method is used set load usb mehtod
        /// </summary>
        public void InitializeData()
        {
            // The attached-drive list is fetched only here, not in the constructor or
            // OnNavigatedTo, so the caller must invoke InitializeData before the popup is shown.
            OnLoadUSBList();
        }

        /// <summary>
        /// Initializes the variables and commands.
        /// </summary>
        public void Initialize()
        {
            AddWhitelistUSBCommand = new DelegateCommand(OnAddWhitelistCommand);
            // The backing field is written directly, so no change notification is raised; the view
            // reads "Default" on first binding.
            _usbNameStr = "Default";
        }

        /// <summary>
        /// Validates fields value
        /// </summary>
        /// <param name="propertyName"> Field Name </param>
        public override void Validate(string propertyName = "")
        {
        }


        /// <summary>
        /// This method is used to load usb list
        /// </summary>
        private void OnLoadUSBList()
        {
            // Replacing the whole collection drops any selection the user made on the previous
            // list.
            USBManagerEntity = _backendCommunicator.GetUSBAttachedList();

        }


        /// <summary>
        /// This method is used to add usb to whilelist
        /// </summary>
        private void OnAddWhitelistCommand()
        {
            // Null-conditional access turns a list that was never loaded into the same "select a
            // USB" error as an empty selection.
            var selectedUSBEntity = USBManagerEntity?.Where(t => t.IsSelected == true)?.ToList();
            var newObje = new ObservableCollection<USBManagerEntity>();
            if (selectedUSBEntity == null || !selectedUSBEntity.Any())
            {
                _commonPopupDialogFactory.ShowToastMessage(
                            _resourceManager.GetResourceValue("Generic_Error_Validation"),
                            _resourceManager.GetResourceValue("Tools_USBManager_SelectUSB_Error"),
                            NotificationIcon.Error);
                return;
            }
            else if (selectedUSBEntity.Count() > 1)
            {
                _commonPopupDialogFactory.ShowToastMessage(
                            _resourceManager.GetResourceValue("Generic_Error_Validation"),
                            _resourceManager.GetResourceValue("Tools_USBManager_SelectSingleUSB_Error"),
                            NotificationIcon.Error);
                return;
            }

            // Only null and empty are rejected; a name of spaces passes and is stored as typed.
            if (USBNameStr == string.Empty || USBNameStr == null)
            {
                _commonPopupDialogFactory.ShowToastMessage(
                            _resourceManager.GetResourceValue("Generic_Error_Validation"),
                            _resourceManager.GetResourceValue("Tools_USBManager_EnterUSBName_Error"),
                            NotificationIcon.Error);
                return;
            }

            USBManagerEntity SetwhiteListUSBEntity;
            SetwhiteListUSBEntity = new USBManagerEntity();
            // Names are compared case-sensitively with ==, so "Work" and "work" count as different
            // whitelist entries.
            var listOfwhitelistusb = _backendCommunicator.GetUSBWhitelistAttachedList();
            var  entityList = listOfwhitelistusb.Where(t => t.USBName == USBNameStr).ToList();
            // A duplicate name stops the add before the selected drive is removed from the
            // attached list, so nothing changes on this path.
            if (entityList.Count > 0)
            {
                _commonPopupDialogFactory.ShowToastMessage(
                             _resourceManager.GetResourceValue("Generic_Error_Validation"),
                             _resourceManager.GetResourceValue("USBManager_Popup_USBNamePresent"),
                             NotificationIcon.Warning);
                return;
            }

            foreach (var item in selectedUSBEntity)
            {
                // The drive leaves the visible list before the backend call; if that call throws,
                // the drive is gone from the view without having been whitelisted.
                USBManagerEntity.Remove(item);
                // A new entity is built rather than reusing the selected one, so only drive name,
                // serial and the chosen name reach the backend and IsSelected is not carried over.
                SetwhiteListUSBEntity = new USBManagerEntity()
                {
                    DriveName = item.DriveName,
                    USBSerial = item.USBSerial,
                    USBName = USBNameStr
                };
                newObje.Add(SetwhiteListUSBEntity);

            }
            // The success toast follows whatever this call does; its return value is ignored.
            _backendCommunicator.GetSelectedWhiteListUSB(newObje, USBNameStr);

            _commonPopupDialogFactory.ShowToastMessage(
                                    _resourceManager.GetResourceValue("Generic_Error_Validation"),
                                    _resourceManager.GetResourceValue("USBManager_Popup_USBwhitelistedSuccessMessage"),
                                    NotificationIcon.Success);
        }

        /// <summary>
        /// This method is used for navigated to
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// This method is to set target of IsNavigation
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance on every navigation, so state such as
            // USBNameStr carries over between visits.
            return true;
        }

        /// <summary>
        /// This method is used to navigate from specific page
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void CleanData()
        {

        }

    }
}
