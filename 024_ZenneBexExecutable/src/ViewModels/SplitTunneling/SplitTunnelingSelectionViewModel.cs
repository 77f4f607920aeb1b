/*
 * Backs a settings screen where the user picks websites and apps for one split-tunneling mode,
 * either bypassing the VPN or routing through it. On navigation it reads the mode, a pending
 * mode-switch flag and an apply callback from the navigation parameters. It then fills
 * SelectedItems from that mode's stored settings and starts loading the pick list. For BypassVpn
 * the pick list holds installed desktop and UWP apps, gathered concurrently, minus those already
 * selected, with an add-website row on top; RouteViaVpn shows only that row. Each add, removal or
 * toggle rechecks whether a reconnect is needed by comparing SelectedItems with the stored
 * settings, and ApplyChanges writes SelectedItems back.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Extensions;
using Foundation.Rpc.Client;
using NLog;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.Views;
using ZenneBex.Executable.Views.Dialogs;
using Vpn.Client.Auxiliary.Shell;
using Vpn.Client.Auxiliary.Shell.Uwp;
using Vpn.Client.Interface.Extensions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels.SplitTunneling;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.UserSettings;

namespace ZenneBex.Executable.ViewModels.SplitTunneling
{
    /// <summary>
    /// Keeps two lists. SelectedItems holds the user's current picks. Items is a filtered, sorted
    /// view of what can still be added. _defaultSelectedItems caches the full app list from the
    /// last load so RefreshItems can rebuild Items without enumerating apps again.
    /// </summary>
    internal class SplitTunnelingSelectionViewModel : SettingsViewModelBase
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// IsSelectionChanged uses this comparer to compare sorted SelectedItems with items rebuilt
        /// from the stored settings, position by position.
        /// </summary>
        private static readonly IEqualityComparer<SplitTunnelingSelectionItem> ItemFullComparer = new SplitTunnelingSelectionItemFullComparer();

        /// <summary>
        /// Navigation parameter names read in OnNavigatedTo; callers must pass the mode, the
        /// pending-switch flag and the apply callback under these keys.
        /// </summary>
        public const string SplitTunnelingSelectionTypeKey = "SplitTunnelingSelectionType";
        public const string SplitTunnelingIsSelectionChangedKey = "SplitTunnelingIsSelectionChanged";
        public const string ApplyChangesActionKey = "ApplyChangesAction";

        private readonly IUserSettingsService _userSettingsService;

        private SplitTunnelingSelectionType _type;
        private Action _applyChangesAction;
        private string _screenTitle;
        private string _screenKey;
        private string _searchText;
        private bool _showSystemApps;
        private bool _isReady;
        private bool _isSelectionChanged;
        private CollectionView _items;
        private ObservableCollection<SplitTunnelingSelectionItem> _selectedItems;
        /// <summary>
        /// Full app list from the most recent load, including apps already selected. It is null
        /// until the first BypassVpn load. It is emptied when a load fails with
        /// ServiceCommunicationException, which makes the next RefreshItems reload instead of
        /// reusing it.
        /// </summary>
        private List<SplitTunnelingSelectionItem> _defaultSelectedItems;
        /// <summary>
        /// Set by the delete dialog's confirm action and read when the dialog closes, to tell a
        /// confirmed removal from a dismissed dialog. It is reset to false before each dialog
        /// opens.
        /// </summary>
        private bool _isDomainDeleted;
        /// <summary>
        /// Incremented by each load; a load whose number is no longer current discards its results.
        /// Example: toggling ShowSystemApps during load 1 starts load 2, so load 1 returns without
        /// touching Items or IsReady when it finishes.
        /// </summary>
        private int _loadVersion;

        public SplitTunnelingSelectionViewModel(IUserSettingsService userSettingsService, IReconnectService reconnectService)
            : base(reconnectService)
        {
            _userSettingsService = Check.NotNull(userSettingsService, nameof(userSettingsService));
        }

        /// <summary>
        /// Each read of this property creates a new command. Clearing sets SearchText to empty,
        /// which reruns the filter through the setter so every item shows again.
        /// </summary>
        public ICommand ClearSearchCommand => new DelegateCommand<UIEventDescription>(description =>
        {
            TrackUIClickEvent(description);
            SearchText = string.Empty;
        });

        /// <summary>
        /// The parameter is the clicked pick-list row. Domain rows, which means the add-website
        /// row, open AddDomainDialog, and an item is added only when the dialog calls back. Process
        /// rows are copied into SelectedItems at once. A parameter of any other kind does nothing.
        /// </summary>
        public ICommand AddItemCommand => new DelegateCommand<UIEventDescription>(description =>
        {
            var selectedItem = description.Parameter as SplitTunnelingSelectionItem;
            if (selectedItem != null)
            {
                if (selectedItem.Type == SplitTunnelingSelectionItemType.Domain)
                {
                    AddTrackUIClickEvent(UIEventAction.ExclusionModalOpen, true);

                    var parameters = new NavigationParameters
                    {
                        { AddDomainDialog.AddItemActionKey, new Action<UIEventDescription>((uiEventDescription) =>
                        {
                            // A missing callback description or parameter counts as an invalid
                            // domain.
                            var uri = uiEventDescription?.Parameter?.ToString();
                            if (uri == null)
                            {
                                AlertService.ShowError(Resources.SplitTunnelingSelection_InvalidDomain, AlertMessageLifetime.Long);
                                return;
                            }

                            // Duplicate websites are detected by case-insensitive name among
                            // Domain items only.
                            var existingItem = SelectedItems.FirstOrDefault(x => x.Type == SplitTunnelingSelectionItemType.Domain && string.Equals(x.Name, uri, StringComparison.OrdinalIgnoreCase));
                            if (existingItem != null)
                            {
                                AlertService.ShowError(Resources.SplitTunnelingSelection_DomainAlreadyExists, AlertMessageLifetime.Long);
                                return;
                            }

                            // The entered text serves as both Name and Key. The new item starts
                            // enabled and carries the toggle and remove handlers. RefreshItems is
                            // not needed here because domains never appear in the app list.
                            SelectedItems.Add(new SplitTunnelingSelectionItem(true, OnIsEnabledChanged, OnRemoveItem)
                            {
                                Name = uri,
                                Key = uri,
                                Type = SplitTunnelingSelectionItemType.Domain,
                            });

                            CheckIsReconnectRequired();
                            // The original click is tracked only after a domain has actually been
                            // added.
                            TrackUIClickEvent(description);
                        }) },
                        { AddDomainDialog.SplitTunnelingSelectionTypeKey, Type },
                    };

                    DialogService.Show<AddDomainDialog>(parameters);
                }
                else if (selectedItem.Type == SplitTunnelingSelectionItemType.Process)
                {
                    AddTrackUIClickEvent(UIEventAction.ExclusionOtherAppsWarningModalOpen, true);
                    
                    // A new enabled item is made from the row's Name, Key and Icon because
                    // pick-list rows are built without handlers. RefreshItems then drops the row
                    // from the pick list by name.
                    SelectedItems.Add(new SplitTunnelingSelectionItem(true, OnIsEnabledChanged, OnRemoveItem)
                    {
                        Name = selectedItem.Name,
                        Key = selectedItem.Key,
                        Icon = selectedItem.Icon,
                        Type = SplitTunnelingSelectionItemType.Process,
                    });
                    RefreshItems();
                    CheckIsReconnectRequired();
                    TrackUIClickEvent(description);
                }
            }
        });

        /// <summary>
        /// Raised by an item when its enabled flag changes; the new flag goes out as the event
        /// note.
        /// </summary>
        private void OnIsEnabledChanged(SplitTunnelingSelectionItem data)
        {
            CheckIsReconnectRequired();
            AddTrackUIClickEvent(UIEventAction.ExclusionIndividualAppToggle, data.IsEnabled);
        }

        /// <summary>
        /// Raised by an item's remove action; domains need confirmation, while processes go at
        /// once.
        /// </summary>
        private void OnRemoveItem(SplitTunnelingSelectionItem data)
        {
            AddTrackUIClickEvent(UIEventAction.ExclusionIndividualAppRemove);

            _isDomainDeleted = false;

            if (data.Type == SplitTunnelingSelectionItemType.Domain)
            {
                var parameters = new NavigationParameters
                {
                    { DeleteDomainDialog.DeleteDomainName, data.Name },
                    { DeleteDomainDialog.DeleteDomainActionKey, new Action<UIEventDescription>((uiEventDescription) =>
                    {
                        // Runs only when the user confirms in the dialog; setting _isDomainDeleted
                        // last lets the close callback skip the declined event.
                        SelectedItems.Remove(data);
                        CheckIsReconnectRequired();
                        AlertService.ShowSuccess(Resources.SplitTunnelingSelection_ItemRemoved, AlertMessageLifetime.Short);
                        AddTrackUIClickEvent(UIEventAction.ExclusionRemoveModalClose);
                        _isDomainDeleted = true;
                    }) },
                };

                // Domain items are removed only after the user confirms in the dialog; closing it
                // without confirming is tracked as declined.
                DialogService.Show<DeleteDomainDialog>(parameters, () => OnDeleteDomainDialogClosed(data.Name));
            }
            else if (data.Type == SplitTunnelingSelectionItemType.Process)
            {
                // Process items are removed at once and return to the pick list through
                // RefreshItems.
                SelectedItems.Remove(data);
                RefreshItems();
                CheckIsReconnectRequired();
                AlertService.ShowSuccess(Resources.SplitTunnelingSelection_ItemRemoved, AlertMessageLifetime.Short);
                AddTrackUIClickEvent(UIEventAction.ExclusionRemoveModalClose);
            }
        }

        /// <summary>
        /// Runs after DeleteDomainDialog closes; if the confirm action did not run, the close is
        /// tracked as declined.
        /// </summary>
        private void OnDeleteDomainDialogClosed(string name)
        {
            if (!_isDomainDeleted)
            {
                AddTrackUIClickEvent(UIEventAction.ExclusionOtherAppsWarningModalNotNow);
            }
        }
        
        /// <summary>
        /// Resets the screen before reading the parameters, and empties Items so the previous list
        /// does not show while the new one loads. Missing parameters read as defaults: the flag as
        /// false and the apply action as null, which ApplyChanges skips.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Check.NotNull(navigationContext, nameof(navigationContext));

            base.OnNavigatedTo(navigationContext);

            IsReady = false;
            SearchText = null;
            Items = new CollectionView(Array.Empty<SplitTunnelingSelectionItem>());
            Type = navigationContext.Parameters.GetOrDefault<SplitTunnelingSelectionType>(SplitTunnelingSelectionTypeKey);
            // Example: Type BypassVpn gives the screen key "exclusion_bypassvpn", used as the
            // placement on tracked events.
            ScreenKey = string.Format(CultureInfo.InvariantCulture, "exclusion_{0}", Type.ToString().ToLower(CultureInfo.InvariantCulture));
            _isSelectionChanged = navigationContext.Parameters.GetOrDefault<bool>(SplitTunnelingIsSelectionChangedKey);
            _applyChangesAction = navigationContext.Parameters.GetOrDefault<Action>(ApplyChangesActionKey);

            if (Type == SplitTunnelingSelectionType.BypassVpn)
            {
                ScreenTitle = Resources.SplitTunnelingSelection_BypassVpn;
                // Stored domains come first, then stored processes; each item gets the toggle and
                // remove handlers through the Map methods.
                SelectedItems = new ObservableCollection<SplitTunnelingSelectionItem>(
                    _userSettingsService.ExcludedDomainsList.Value.Select(MapExcludedDomain).Union(
                        _userSettingsService.ExcludedProcessesList.Value.Select(MapExcludedProcess)));
            }
            else if (Type == SplitTunnelingSelectionType.RouteViaVpn)
            {
                ScreenTitle = Resources.SplitTunnelingSelection_RouteViaVpn;
                SelectedItems = new ObservableCollection<SplitTunnelingSelectionItem>(
                    _userSettingsService.RoutedDomainsList.Value.Select(MapRoutedDomain).Union(
                        _userSettingsService.RoutedProcessesList.Value.Select(MapRoutedProcess)));
            }

            // Recomputes the reconnect requirement whenever the connection state changes, because
            // it is offered only while connected.
            ConnectionStateInfo.StateChanged += OnConnectionStateChanged;
            IsReconnectDeclined = false;
            // With a pending mode switch, a reconnect can be required while connected even before
            // any edit.
            CheckIsReconnectRequired();
            TrackUIViewEvent(ScreenKey);

            // Not awaited: the method returns while apps load, and IsReady stays false until the
            // load finishes.
            LoadItemsAsync();
        }
        
        protected override void GoBack(UIEventDescription description)
        {
            TrackUIClickEvent(description);
            NavigateTo<SettingsView>();
        }

        /// <summary>
        /// Runs both enumerations on the thread pool and yields each source's items as soon as that
        /// source finishes, so the faster source comes first and order within a source is kept.
        /// Both sources catch and log their own errors, so this loop does not fail because of one
        /// of them.
        /// </summary>
        private async IAsyncEnumerable<SplitTunnelingSelectionItem> AppsAsync()
        {
            var getApplicationList = new List<Task<IEnumerable<SplitTunnelingSelectionItem>>>
            {
                Task.Run(Widows32Apps),
                Task.Run(async () => await UWPApps())
            };

            while (!getApplicationList.IsEmpty())
            {
                // WhenAny returns a task that has already finished; removing it lets the loop end
                // after both, and awaiting it again only reads its result.
                var taskApp = await Task.WhenAny(getApplicationList).ConfigureAwait(false);
                getApplicationList.Remove(taskApp);
                foreach (var apps in await taskApp.ConfigureAwait(false))
                {
                    yield return apps;
                }
            }
        }

        /// <summary>
        /// Lists desktop applications, passing this assembly's module name to the shell helper.
        /// Errors are logged, and items gathered before the failure are still returned, so a
        /// failure gives a partial or empty list instead of an exception.
        /// </summary>
        internal static IEnumerable<SplitTunnelingSelectionItem> Widows32Apps()
        {
            var list = new List<SplitTunnelingSelectionItem>();
            try
            {
                foreach (var application in ShellHelper.EnumerateUserApplications(typeof(SplitTunnelingSelectionViewModel).Assembly.ManifestModule.Name))
                {
                    var item = new SplitTunnelingSelectionItem
                    {
                        Name = application.Name,
                        Key = application.FileName,
                        Icon = FileIcon.ExtractIcon(application.IconSource),
                        Type = SplitTunnelingSelectionItemType.Process,
                    };
                    list.Add(item);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to fetch desktop applications");
            }

            return list;
        }

        /// <summary>
        /// Lists UWP apps, passing the current ShowSystemApps value to the helper. The icon is the
        /// raw bytes of the icon file, whereas desktop apps use an extracted icon. An unreadable
        /// icon file throws inside the loop, which ends the enumeration with the items gathered so
        /// far.
        /// </summary>
        private async Task<IEnumerable<SplitTunnelingSelectionItem>> UWPApps()
        {
            var list = new List<SplitTunnelingSelectionItem>();
            try
            {
                await foreach (var application in UwpHelper.EnumerateUwpApplicationsAsync(ShowSystemApps).ConfigureAwait(false))
                {
                    var item = new SplitTunnelingSelectionItem
                    {
                        Name = application.Name,
                        Key = application.FileName,
                        Icon = File.ReadAllBytes(application.IconSource),
                        Type = SplitTunnelingSelectionItemType.Process,
                    };
                    list.Add(item);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to fetch UWP applications");
            }

            return list;
        }

        /// <summary>
        /// Async void: callers cannot await it. The version captured here decides whether this run
        /// may still update the screen once its awaits complete.
        /// </summary>
        private async void LoadItemsAsync()
        {
            var version = ++_loadVersion;
            try
            {
                // RouteViaVpn offers only websites, so no apps are enumerated. The finally block
                // still runs after this return, and since the version is current it sets IsReady
                // again.
                if (Type == SplitTunnelingSelectionType.RouteViaVpn)
                {
                    var routedView = new ObservableCollection<SplitTunnelingSelectionItem>();
                    routedView.Insert(0, new SplitTunnelingSelectionItem { Name = Resources.SplitTunnelingSelection_AddWebsite, Type = SplitTunnelingSelectionItemType.Domain });
                    Items = CollectionViewSource.GetDefaultView(routedView) as CollectionView;
                    IsReady = true;
                    return;
                }

                //Populate installed Windows and UWP Applications
                IsReady = false;

                var defaultItems = new List<SplitTunnelingSelectionItem>();
                // The cache is published before enumeration and fills as apps arrive; RefreshItems
                // will not use it meanwhile because IsReady is false.
                _defaultSelectedItems = defaultItems;
                // A snapshot of selected process names taken when the load starts. Apps are
                // matched by name, not key. Example: selecting one app named "Notepad" hides every
                // listed app with that name. Null names are left out.
                var selectedNames = SelectedItems
                    .Where(x => x.Type == SplitTunnelingSelectionItemType.Process)
                    .Select(x => x.Name)
                    .Where(x => x != null)
                    .ToImmutableHashSet();
                var selectedItems = new List<SplitTunnelingSelectionItem>();
                await foreach (var app in AppsAsync())
                {
                    defaultItems.Add(app);
                    if (!selectedNames.Contains(app.Name))
                    {
                        selectedItems.Add(app);
                    }
                }

                // A newer load has started during the enumeration, so this run's list is stale and
                // is dropped.
                if (version != _loadVersion)
                {
                    return;
                }

                // Sorted by name, with the add-website row inserted at index 0 so it stays on top.
                // The filter applies to that row too, so a search that does not match its text
                // hides it.
                var excludedView = new ObservableCollection<SplitTunnelingSelectionItem>(selectedItems.OrderBy(x => x.Name));
                excludedView.Insert(0, new SplitTunnelingSelectionItem { Name = Resources.SplitTunnelingSelection_AddWebsite, Type = SplitTunnelingSelectionItemType.Domain });
                Items = CollectionViewSource.GetDefaultView(excludedView) as CollectionView;
                Items.Filter = new Predicate<object>(SearchItems);
            }
            catch (ServiceCommunicationException)
            {
                // The cache is cleared only for the current load, so the next RefreshItems starts
                // a full reload.
                if (version == _loadVersion)
                {
                    _defaultSelectedItems.Clear();
                }
            }
            finally
            {
                // Only the current load marks the screen ready, so a stale load cannot end the
                // loading state of a newer one.
                if (version == _loadVersion)
                {
                    IsReady = true;
                }
            }
        }

        /// <summary>
        /// Fast path: once a load has finished with cached apps, the pick list is rebuilt from the
        /// cache minus the selected names. Otherwise a full load starts. Example: removing a
        /// process while apps are still loading starts a new load, which makes the running one
        /// stale.
        /// </summary>
        private void RefreshItems()
        {
            if (IsReady && !_defaultSelectedItems.IsNullOrEmpty())
            {
                var selectedNames = SelectedItems
                    .Where(x => x.Type == SplitTunnelingSelectionItemType.Process)
                    .Select(x => x.Name)
                    .Where(x => x != null)
                    .ToImmutableHashSet();
                var selectedItems = new List<SplitTunnelingSelectionItem>();
                foreach (var app in _defaultSelectedItems)
                {
                    if (!selectedNames.Contains(app.Name))
                    {
                        selectedItems.Add(app);
                    }
                }

                var excludedView = new ObservableCollection<SplitTunnelingSelectionItem>(selectedItems.OrderBy(x => x.Name));
                excludedView.Insert(0, new SplitTunnelingSelectionItem { Name = Resources.SplitTunnelingSelection_AddWebsite, Type = SplitTunnelingSelectionItemType.Domain });
                Items = CollectionViewSource.GetDefaultView(excludedView) as CollectionView;
                Items.Filter = new Predicate<object>(SearchItems);
                return;
            }

            LoadItemsAsync();
        }

        /// <summary>
        /// A blank or whitespace search matches every row. Otherwise it is a case-insensitive
        /// substring test on Name using the current culture. Example: "note" matches "Notepad".
        /// </summary>
        private bool SearchItems(object d)
        {
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                return true;
            }

            return ((SplitTunnelingSelectionItem)d).Name.Contains(SearchText, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Reapplies SearchItems to the current view after SearchText changes.
        /// </summary>
        private void RefreshFilter()
        {
            Items.Refresh();
        }

        /// <summary>
        /// The Map methods wrap stored settings in items that report toggles and removals back to
        /// this view model.
        /// </summary>
        private SplitTunnelingSelectionItem MapExcludedDomain(ExcludedDomain excludedDomain)
        {
            return new SplitTunnelingSelectionItem(excludedDomain, OnIsEnabledChanged, OnRemoveItem);
        }

        private SplitTunnelingSelectionItem MapExcludedProcess(ExcludedProcess excludedProcess)
        {
            return new SplitTunnelingSelectionItem(excludedProcess, OnIsEnabledChanged, OnRemoveItem);
        }

        private SplitTunnelingSelectionItem MapRoutedDomain(RoutedDomain routedDomain)
        {
            return new SplitTunnelingSelectionItem(routedDomain, OnIsEnabledChanged, OnRemoveItem);

        }

        private SplitTunnelingSelectionItem MapRoutedProcess(RoutedProcess routedProcess)
        {
            return new SplitTunnelingSelectionItem(routedProcess, OnIsEnabledChanged, OnRemoveItem);
        }

        /// <summary>
        /// Notes carries the flag in lower case when one is given and is null otherwise, and
        /// Placement is the screen key. Example: switching an item off sends Notes "false".
        /// </summary>
        private void AddTrackUIClickEvent(string action, bool? isEnabled = null)
        {
            var description = new UIEventDescription
            {
                Action = action,
                Notes = isEnabled?.ToString().ToLowerInvariant(),
                Placement = ScreenKey,
            };
            TrackUIClickEvent(description);
        }

        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            CheckIsReconnectRequired();
        }

        /// <summary>
        /// A reconnect is required only while connected, and only if the selection differs from the
        /// stored lists or a mode switch is pending.
        /// </summary>
        protected override void CheckIsReconnectRequired()
        {
            IsReconnectRequired = ConnectionStateInfo.State == ConnectionState.Connected && (IsSelectionChanged() || _isSelectionChanged);
        }

        /// <summary>
        /// Rebuilds items from the stored settings without handlers, sorts both lists by type and
        /// then by name, and compares them position by position. Example: the same items in a
        /// different order count as unchanged, while one added item changes the length and counts
        /// as changed.
        /// </summary>
        protected override bool IsSelectionChanged()
        {
            // If Type is neither mode, this list stays empty, so any non-empty selection counts as
            // changed.
            var presentSelectedItems = new List<SplitTunnelingSelectionItem>();
            if (Type == SplitTunnelingSelectionType.BypassVpn)
            {
                presentSelectedItems = new List<SplitTunnelingSelectionItem>(
                    _userSettingsService.ExcludedDomainsList.Value.Select(x => new SplitTunnelingSelectionItem(x, null, null)).Union(
                        _userSettingsService.ExcludedProcessesList.Value.Select(x => new SplitTunnelingSelectionItem(x, null, null))));
            }
            else if (Type == SplitTunnelingSelectionType.RouteViaVpn)
            {
                presentSelectedItems = new List<SplitTunnelingSelectionItem>(
                    _userSettingsService.RoutedDomainsList.Value.Select(x => new SplitTunnelingSelectionItem(x, null, null)).Union(
                        _userSettingsService.RoutedProcessesList.Value.Select(x => new SplitTunnelingSelectionItem(x, null, null))));
            }
            presentSelectedItems = presentSelectedItems.OrderBy(x => x.Type).ThenBy(x => x.Name).ToList();
            return !SelectedItems.OrderBy(x => x.Type).ThenBy(x => x.Name).SequenceEqual(presentSelectedItems.ToList(), ItemFullComparer);
        }

        /// <summary>
        /// Invokes the caller's callback, then sets the mode flags, then saves the lists, then
        /// rechecks the reconnect. _isSelectionChanged is not cleared here, so a pending switch
        /// keeps a reconnect required while connected.
        /// </summary>
        protected override void ApplyChanges()
        {
            _applyChangesAction?.Invoke();
            
            // A pending mode switch makes this screen's mode the active one: BypassVpn turns domain
            // exclusion on and routing off, and RouteViaVpn does the opposite.
            if (_isSelectionChanged)
            {
                var isExcludeTunneling = Type == SplitTunnelingSelectionType.BypassVpn;
                _userSettingsService.ExcludeDomains.Value = isExcludeTunneling;
                _userSettingsService.RouteDomains.Value = !isExcludeTunneling;
            }

            // Domain items are saved as domains and Process items as processes; the list for the
            // other mode is left untouched.
            if (Type == SplitTunnelingSelectionType.BypassVpn)
            {
                _userSettingsService.ExcludedDomainsList.Value = SelectedItems.Where(x => x.Type == SplitTunnelingSelectionItemType.Domain).Select(x => x.ToExcludedDomain()).ToArray();
                _userSettingsService.ExcludedProcessesList.Value = SelectedItems.Where(x => x.Type == SplitTunnelingSelectionItemType.Process).Select(x => x.ToExcludedProcess()).ToArray();
            }
            else if (Type == SplitTunnelingSelectionType.RouteViaVpn)
            {
                _userSettingsService.RoutedDomainsList.Value = SelectedItems.Where(x => x.Type == SplitTunnelingSelectionItemType.Domain).Select(x => x.ToRoutedDomain()).ToArray();
                _userSettingsService.RoutedProcessesList.Value = SelectedItems.Where(x => x.Type == SplitTunnelingSelectionItemType.Process).Select(x => x.ToRoutedProcess()).ToArray();
            }

            CheckIsReconnectRequired();
        }

        public SplitTunnelingSelectionType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public string SearchText
        {
            get => _searchText;
            // A new search text reruns the filter on the current view.
            set => SetProperty(ref _searchText, value, RefreshFilter);
        }

        public string ScreenTitle
        {
            get => _screenTitle;
            set => SetProperty(ref _screenTitle, value);
        }

        public string ScreenKey
        {
            get => _screenKey;
            set => SetProperty(ref _screenKey, value);
        }

        public bool ShowSystemApps
        {
            get => _showSystemApps;
            // The toggle is tracked before the value is set; a change reloads the app list so UWP
            // enumeration uses the new setting.
            set
            {
                AddTrackUIClickEvent(UIEventAction.AppsToggle, value);
                SetProperty(ref _showSystemApps, value, LoadItemsAsync);
            }
        }

        /// <summary>
        /// Replaced with a new view on every rebuild instead of being edited in place.
        /// </summary>
        public CollectionView Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public ObservableCollection<SplitTunnelingSelectionItem> SelectedItems
        {
            get => _selectedItems;
            set => SetProperty(ref _selectedItems, value);
        }

        /// <summary>
        /// False while apps are being enumerated for BypassVpn; RefreshItems uses it to decide
        /// whether the cache can be reused.
        /// </summary>
        public bool IsReady
        {
            get => _isReady;
            set => SetProperty(ref _isReady, value);
        }
    }
}
