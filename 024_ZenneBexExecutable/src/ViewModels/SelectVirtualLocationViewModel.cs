/*
 * Drives a two-level picker for virtual VPN locations: a country list, and a city list for
 * countries that have sub-locations. Initialize builds the country list, in which every parent
 * with sub-locations also lists itself as one. It also builds a flattened list used while
 * searching from the country level. UpdateDetails switches levels, clears the search, reapplies
 * the filter and recomputes the current code. It runs on initialization, on going back, when a
 * country is picked, when the service's current location changes and when the search is emptied at
 * country level.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Vpn;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Views;
using Unity;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.VirtualLocation;

namespace ZenneBex.Executable.ViewModels
{
    internal sealed class SelectVirtualLocationViewModel
        : SelnerexViewModelBase
    {
        /// <summary>
        /// Orders sub-locations in the city view with shorter codes first, then by resolved name;
        /// created once in the constructor.
        /// </summary>
        private readonly IComparer<VpnLocation> _comparer;
        private ICollection<VpnLocation> _availableLocations;
        /// <summary>
        /// Every sub-location of every available location, followed by the locations that have
        /// none; shown instead of the country list while searching at country level.
        /// </summary>
        private ICollection<VpnLocation> _filteredLocations;
        /// <summary>
        /// Non-null only while a country's city list is shown; GoBack, UpdateSearch and
        /// UpdateCurrentLocation branch on this.
        /// </summary>
        private VpnLocation _selectedLocation;
        private string _currentLocationCode;
        private string _screenTitle;
        private string _screenKey;
        private string _searchText;
        private CollectionView _items;
        private ICountryNameResolver _countryNameResolver;

        public SelectVirtualLocationViewModel()
        {
            ScreenTitle = LocalizedResources.SelectVl_Title;
            ScreenKey = "locations";
            _items = new CollectionView(Enumerable.Empty<VpnLocation>());
            _comparer = Comparer<VpnLocation>.Create(Locationomparison);
        }

        public ICommand SelectVirtualLocationCommand
        {
            get { return new DelegateCommand<UIEventDescription>(SelectVirtualLocation); }
        }

        public ICommand ClearSearchCommand
        {
            get { return new DelegateCommand<UIEventDescription>(ClearSearch); }
        }

        public VpnLocation SelectedLocation
        {
            get { return _selectedLocation; }
            set
            {
                SetProperty(ref _selectedLocation, value);
                // SelectedLocationCode has no field of its own, so its change is raised by hand
                // whenever the selection changes.
                RaisePropertyChanged("SelectedLocationCode");
            }
        }

        public string SelectedLocationCode
        {
            get { return SelectedLocation?.Code; }
        }

        public ICollection<VpnLocation> AvailableLocations
        {
            get { return _availableLocations; }
            set { SetProperty(ref _availableLocations, value); }
        }

        public CollectionView Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        public string SearchText
        {
            get { return _searchText; }
            // UpdateSearch runs through the SetProperty callback, so assigning the same text again
            // does nothing.
            set { SetProperty(ref _searchText, value, UpdateSearch); }
        }

        public string CurrentLocationCode
        {
            get { return _currentLocationCode; }
            set { SetProperty(ref _currentLocationCode, value); }
        }

        public string ScreenTitle
        {
            get { return _screenTitle; }
            set { SetProperty(ref _screenTitle, value); }
        }

        public string ScreenKey
        {
            get { return _screenKey; }
            set { SetProperty(ref _screenKey, value); }
        }

        [Dependency]
        internal ICountryNameResolver CountryNameResolver
        {
            get { return _countryNameResolver; }
            set { _countryNameResolver = value; }
        }

        /// <summary>
        /// Keeps the first two characters, so "abcd" gives "ab"; codes of two characters or fewer
        /// are returned unchanged.
        /// </summary>
        private static string GetCountryCode(string d)
        {
            if (d.Length <= 2)
            {
                return d;
            }
            return d.Substring(0, 2);
        }

        public override void Initialize()
        {
            base.Initialize();
            AvailableLocations = GetAvailableLocations();
            // Must follow the assignment above because it flattens AvailableLocations.
            _filteredLocations = GetFilteredAvailableLocations();
            VirtualLocationService.CurrentLocationChanged += CurrentLocationChanged;
            // Passing false always opens on the country list, whatever the current location is.
            UpdateDetails(VirtualLocationService.CurrentLocation, false);
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Check.NotNull(navigationContext, "navigationContext");
            base.OnNavigatedTo(navigationContext);
            TrackUIViewEvent(ScreenKey);
        }

        protected override void GoBack(UIEventDescription description)
        {
            // At city level, back returns to the country list and records a new view instead of
            // leaving the screen.
            if (SelectedLocation != null)
            {
                TrackUIClickEvent(description);
                UpdateDetails(VirtualLocationService.CurrentLocation, false);
                TrackUIViewEvent(ScreenKey);
            }
            else
            {
                base.GoBack(description);
            }
        }

        private bool FilterLocations(object d)
        {
            // Null, empty or whitespace text lets every item through.
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                return true;
            }

            var location = (VpnLocation)d;
            // Prefix match on the resolved name, ignoring case under the current culture.
            return CountryNameResolver.Resolve(location.Code).StartsWith(SearchText, StringComparison.CurrentCultureIgnoreCase);
        }

        private ICollection<VpnLocation> GetAvailableLocations()
        {
            return VirtualLocationService.AvailableLocations.Select(ModifyParent).ToList();
        }

        private ICollection<VpnLocation> GetFilteredAvailableLocations()
        {
            var filteredLocations = AvailableLocations.SelectMany(l => l.SubLocations).ToList();
            filteredLocations.AddRange(AvailableLocations.Where(l => !l.SubLocations.Any()));
            return filteredLocations;
        }

        private VpnLocation ModifyParent(VpnLocation d)
        {
            if (d.SubLocations.Count > 0)
            {
                // A parent "xx" with cities "xx1" and "xx2" becomes "xx" with "xx1", "xx2", "xx".
                // Any sub-location already equal to the parent code is dropped, so the parent
                // appears once, at the end.
                var subLocations = d.SubLocations.Where(city => city.Code != d.Code).Select(city => city.Code).Concat(new[] {d.Code}).ToArray();
                return new VpnLocation(d.Code, subLocations);
            }
            return d;
        }

        private void CurrentLocationChanged(object sender, ValueEventArgs<VpnLocation> e)
        {
            UpdateDetails(e.Value);
        }

        private void SelectVirtualLocation(UIEventDescription d)
        {
            Check.NotNull(d, "d");
            var location = d.Parameter as VpnLocation;
            if (location != null)
            {
                // The lower-cased code is stored in the event notes before the click is tracked.
                d.Notes = location.Code.ToLowerInvariant();
                TrackUIClickEvent(d);
                // A location with sub-locations opens its city list; one without becomes the
                // service's current location and the main view is shown.
                if (location.SubLocations.Any())
                {
                    UpdateDetails(location, true);
                    TrackUIViewEvent(ScreenKey, Notes);
                }
                else
                {
                    VirtualLocationService.CurrentLocation = location;
                    NavigateTo<MainView>();
                }
            }
        }

        private void UpdateDetails(VpnLocation d, bool e = false)
        {
            // Only a true flag together with a non-null location opens a city list. Event-driven
            // calls use the default false, so a change of current location returns to the country
            // list.
            if (e && d != null)
            {
                SelectedLocation = d;
                ScreenTitle = CountryNameResolver.Resolve(d.Code);
                ScreenKey = string.Format(CultureInfo.InvariantCulture, @"cities-{0}", d.Code.ToLowerInvariant());
                // The sub-locations are sorted with _comparer before the default view is taken
                // over the sorted sequence.
                Items = (CollectionView)CollectionViewSource.GetDefaultView(d.SubLocations.OrderBy(x => x, _comparer));
            }
            else
            {
                SelectedLocation = null;
                ScreenTitle = LocalizedResources.SelectVl_Title;
                ScreenKey = "locations";
                Items = (CollectionView)CollectionViewSource.GetDefaultView(AvailableLocations);
            }

            // When the previous text was non-null, this triggers UpdateSearch. At country level,
            // that calls back into UpdateDetails once; the second assignment of null is unchanged
            // and stops there.
            SearchText = null;
            // The filter is set again because Items was just replaced by a new view.
            Items.Filter = FilterLocations;
            UpdateCurrentLocation();
        }

        private void UpdateCurrentLocation()
        {
            var isCity = SelectedLocation != null;
            var locationCode = VirtualLocationService.CurrentLocation.Code;
            // At country level only the two-character prefix is kept, so the code matches a
            // country entry even when a city is current.
            CurrentLocationCode = isCity ? locationCode : GetCountryCode(locationCode);
        }

        private int Locationomparison(VpnLocation d, VpnLocation e)
        {
            // Codes equal apart from case compare equal without resolving names.
            if (string.Equals(d.Code, e.Code, StringComparison.OrdinalIgnoreCase))
            {
                return 0;
            }
            // Length decides first, so a two-character country code sorts before longer city codes
            // in the same list.
            if (d.Code.Length < e.Code.Length)
            {
                return -1;
            }
            if (d.Code.Length > e.Code.Length)
            {
                return 1;
            }
            // For codes of equal length, order follows the resolved names, compared ordinally and
            // ignoring case.
            return string.Compare(CountryNameResolver.Resolve(d.Code), CountryNameResolver.Resolve(e.Code), StringComparison.OrdinalIgnoreCase);
        }

        private void ClearSearch(UIEventDescription d)
        {
            TrackUIClickEvent(d);
            // At country level an empty string reloads the full country list through UpdateSearch.
            SearchText = string.Empty;
        }

        private void UpdateSearch()
        {
            var isCountry = SelectedLocation == null;

            if (isCountry)
            {
                if (string.IsNullOrEmpty(SearchText))
                {
                    UpdateDetails(VirtualLocationService.CurrentLocation);
                }
                else
                {
                    // Searching from the country level shows cities and childless countries
                    // together, so a city can be found by name without opening its country.
                    Items = (CollectionView)CollectionViewSource.GetDefaultView(_filteredLocations);
                    Items.Filter = FilterLocations;
                }
            }
            else
            {
                // At city level the list stays the same sorted view; only its filter is re-run.
                Items.Refresh();
            }
        }
    }
}
