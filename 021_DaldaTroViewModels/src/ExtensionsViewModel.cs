/*
 * Loads a collection of extension entries from the backend when the view model is built. It lets
 * the user add an entry typed into ExtensionStr after a chain of format checks, remove the entries
 * marked IsSelected, and send the collection back to the backend. Additions stay only in memory
 * until the save command runs, while deletions are sent to the backend at once. Every outcome is
 * reported as a toast whose text comes from the resource manager. Each assignment to
 * IsDataLoadInProgress also publishes a bool status event, so subscribers can follow loading and
 * deleting.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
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
    public class ExtensionsViewModel:
        ValidatableBindableBaseVM<ExtensionsViewModel>,
        IExtensionsViewModel
    {
        private IBackendCommunicator _backendCommunicator;
        private IEventAggregator _eventAggregator;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private IDaldaTroResourceManager _resourceManager;
        private ObservableCollection<ExtensionEntity> _extensionEntity;
        private bool _isDataLoadInProgress;
        private ExtensionEntity _extensionList;
        private string _extensionStr;

        /// <summary>
        /// Only the load replaces this collection as a whole. Add and delete change the same
        /// instance in place, so the view sees those changes through the collection's own change
        /// notifications rather than through this property.
        /// </summary>
        public ObservableCollection<ExtensionEntity> ExtensionEntites {
            get
            {
                return this._extensionEntity;
            }
            set
            {
                this.SetProperty<ObservableCollection<ExtensionEntity>>(ref this._extensionEntity, value, "ExtensionEntites", false);
            }
        }

        public bool IsDataLoadInProgress {
            get
            {
                return this._isDataLoadInProgress;
            }
            set
            {
                this.SetProperty<bool>(ref this._isDataLoadInProgress, value, "IsDataLoadInProgress", false);
                // The event is published on every assignment, even when the value is unchanged, so
                // a successful load publishes true, then false twice (once after the await and
                // once in finally).
                this.RaiseScanningOnUpdateEvent();
            }
        }

        public ExtensionEntity ExtensionList
        {
            get
            {
                return this._extensionList;
            }
            set
            {
                this.SetProperty<ExtensionEntity>(ref this._extensionList, value, "ExtensionList", false);
            }
        }

        public string ExtensionStr
        {
            get
            {
                return this._extensionStr;
            }
            set
            {
                this.SetProperty<string>(ref this._extensionStr, value, "ExtensionStr", false);
            }
        }

        public ICommand AddExtensionCommand { get; private set; }
        public ICommand SaveExtensionCommand { get; private set; }
        public ICommand DeleteExtensionCommand { get; private set; }

        public ExtensionsViewModel(IBackendCommunicator backendCommunicator,
            IEventAggregator eventAggregator,
            ICommonPopupDialogFactory commonPopupDialogFactory,
            IDaldaTroResourceManager resourceManager)
        {
            this._backendCommunicator = backendCommunicator;
            this._eventAggregator = eventAggregator;
            this._resourceManager = resourceManager;
            this._commonPopupDialogFactory = commonPopupDialogFactory;
            // The fields must be assigned before this call, because Initialize starts the load,
            // which uses the backend communicator, the dialog factory and the resource manager.
            this.Initialize();
        }
        public void InitializeData()
        {
            this.LoadExtension();
        }

        public void CleanData()
        {

        }
        public override void Validate(string propertyName = "")
        {

        }
        private void Initialize()
        {
            this.AddExtensionCommand = new DelegateCommand(new Action(this.AddExtension));
            this.SaveExtensionCommand = new DelegateCommand(new Action(this.SaveList));
            this.DeleteExtensionCommand = new DelegateCommand(new Action(this.DeteExtensionFromList));
            // LoadExtension is async void, so the constructor returns before the data arrives, and
            // ExtensionEntites stays null until the continuation assigns it.
            this.InitializeData();
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {

        }

        /// <summary>
        /// Returning true lets Prism reuse this instance when its view is navigated to; since
        /// OnNavigatedTo is empty, navigation does not reload the list.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        /// <summary>
        /// The backend call runs on a thread-pool task, and the continuation runs on the
        /// synchronization context captured at the call, so the collection is assigned on the UI
        /// thread when the load starts there. If the backend throws, GetResult rethrows the
        /// original exception, the awaited continuation faults, and the catch shows that message.
        /// FromCurrentSynchronizationContext also throws when the calling thread has no
        /// synchronization context, which lands in the same catch.
        /// </summary>
        private async void LoadExtension()
        {
            try
            {
                this.IsDataLoadInProgress = true;
                // The worker only returns the list; the continuation then sets the property, so
                // the notification fires.
                await Task.Factory.StartNew<ObservableCollection<ExtensionEntity>>(() => this._backendCommunicator.ExcludExtensionDataList()).ContinueWith(t => 
                {
                    this.ExtensionEntites = t.GetAwaiter().GetResult();
                }, TaskScheduler.FromCurrentSynchronizationContext());
                this.IsDataLoadInProgress = false;
                return;
            }
            catch (Exception ex)
            {
                this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Warning);
                return;
            }
            finally {
                this.IsDataLoadInProgress = false;
            }
        }

        /// <summary>
        /// The entry is built first but inserted only when every check passes. The checks run in
        /// order: empty input, an exact match of .dll or .exe, a duplicate of an existing
        /// Extension, then the format checks; all comparisons use == and are case-sensitive.
        /// </summary>
        private void AddExtension()
        {
            ExtensionEntity extensionEntity = new ExtensionEntity();
            extensionEntity.Extension = this.ExtensionStr;
            if (string.IsNullOrEmpty(this.ExtensionStr))
            {
                this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), this._resourceManager.GetResourceValue("Exclude_Extension_ExtensionEmpty_Error"), DaldaTro.Models.Common.NotificationIcon.Warning);
            }
            else if (this.ExtensionStr == ".dll" || this.ExtensionStr == ".exe")
            {
                this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), this._resourceManager.GetResourceValue("Exclude_Extension_NotAllowDLLEXE"), DaldaTro.Models.Common.NotificationIcon.Error);
            }
            else if (this.ExtensionEntites.Any<ExtensionEntity>(p => p.Extension == this.ExtensionStr))
            {
                this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), this._resourceManager.GetResourceValue("Exclude_Extension_ExtensionAlreadyPresent"), DaldaTro.Models.Common.NotificationIcon.Warning);
                // Only the duplicate case clears the input; the other rejections leave the text
                // for the user to correct.
                this.ExtensionStr = string.Empty;
            }
            else
            {
                char ch = '.';
                // The search starts at index 1, and only spaceIndex == 1 is refused, so only a
                // space directly after the leading dot is rejected: ". txt" fails, while ".t xt"
                // gets spaceIndex 2 and passes.
                int spaceIndex = this.ExtensionStr.IndexOf(' ', 1);
                int dotCount = this.ExtensionStr.Count<char>(c => c == ch);
                // A first character other than a dot gets the add-with-dot message, and a lone "."
                // gets the after-dot-name message.
                if (this.ExtensionStr.Substring(0, 1).Contains("."))
                {
                    if (this.ExtensionStr.Length > 1)
                    {
                        if (!string.IsNullOrEmpty(this.ExtensionStr.Substring(0, 2)))
                        {
                            // Exactly one dot is required: ".txt" is inserted at the top of the
                            // list, while ".tar.gz" (two dots) gets the invalid-extension message.
                            if (dotCount == 1 && spaceIndex != 1)
                            {
                                this.ExtensionEntites.Insert(0, extensionEntity);
                                this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), this._resourceManager.GetResourceValue("Exclude_Extension_AddedSuccessfully"), DaldaTro.Models.Common.NotificationIcon.Success);
                                this.ExtensionStr = string.Empty;
                            }
                            else
                                this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), this._resourceManager.GetResourceValue("Exclude_Extension_popup_Error_validextantion"), DaldaTro.Models.Common.NotificationIcon.Warning);
                        }
                        else
                            this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), this._resourceManager.GetResourceValue("Exclude_Extension_popup_Error_validextantion"), DaldaTro.Models.Common.NotificationIcon.Warning);
                    }
                    else
                        this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), this._resourceManager.GetResourceValue("Exclude_Extension_popup_AfterDotName"), DaldaTro.Models.Common.NotificationIcon.Warning);
                }
                else
                    this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), this._resourceManager.GetResourceValue("Exclude_Extension_AddExtensionWithDOT"), DaldaTro.Models.Common.NotificationIcon.Warning);
            }
        }

        private void SaveList()
        {
            // Sends the whole current collection, including unsaved additions; the success toast
            // appears after SaveExtension returns.
            this._backendCommunicator.SaveExtension(this.ExtensionEntites);
            this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), this._resourceManager.GetResourceValue("Exclude_Extension_Save_List_Successfully"), DaldaTro.Models.Common.NotificationIcon.Success);
        }

        private async void DeteExtensionFromList()
        {
            await this.ProcessDeleteExtension();
        }

        /// <summary>
        /// There is no await in this method, so it runs to completion synchronously on the thread
        /// that invoked the command.
        /// </summary>
        private async Task ProcessDeleteExtension()
        {
            try
            {
                this.IsDataLoadInProgress = true;
                // The selected entries are copied into a list first, because removing from
                // ExtensionEntites while enumerating a query over it would throw
                // InvalidOperationException. A null collection gives a null list and falls to the
                // select-error branch.
                List<ExtensionEntity> list = this.ExtensionEntites?.Where<ExtensionEntity>(t => t.IsSelected).ToList<ExtensionEntity>();
                if (list != null && list.Any<ExtensionEntity>())
                {
                    foreach (ExtensionEntity extensionEntity in list)
                        this.ExtensionEntites.Remove(extensionEntity);
                    // Unlike additions, a deletion is persisted immediately with the remaining
                    // entries.
                    this._backendCommunicator.SaveExtension(this.ExtensionEntites);
                    this.IsDataLoadInProgress = false;
                    this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), this._resourceManager.GetResourceValue("Exclude_Extension_DeleteSuccess"), DaldaTro.Models.Common.NotificationIcon.Success);
                }
                else
                {
                    this.IsDataLoadInProgress = false;
                    this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Validation"), this._resourceManager.GetResourceValue("Exclude_Extension_SelectError"), DaldaTro.Models.Common.NotificationIcon.Error);
                }
            }
            catch (Exception ex)
            {
                this._commonPopupDialogFactory.ShowToastMessage(this._resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Warning);
            }
            finally
            {
                this.IsDataLoadInProgress = false;
            }
        }

        private void RaiseScanningOnUpdateEvent()
        {
            // Publishes the current flag under the event name DataLoaderISOn, so subscribers
            // receive both the true and the false transitions.
            this._eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent()
            {
                EventName = "DataLoaderISOn",
                EventValue = this.IsDataLoadInProgress
            });
        }
    }
}
