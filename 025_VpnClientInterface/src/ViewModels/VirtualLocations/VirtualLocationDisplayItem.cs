/*
 * Bindable row for one VPN location in a location list, pairing the location with favorite and
 * free flags; each setter raises a change notification through SetProperty only when the value
 * actually changes.
 */
using Prism.Mvvm;

namespace Vpn.Client.Interface.ViewModels.VirtualLocations
{
    public class VirtualLocationDisplayItem
        : BindableBase
    {
        private bool _isFavorite;
        private bool _isFree;
        private Foundation.Vpn.VpnLocation _virtualLocation = null!;

        public bool IsFavorite { get => _isFavorite; set => SetProperty(ref _isFavorite, value); }

        public bool IsFree { get => _isFree; set => SetProperty(ref _isFree, value); }

        public Foundation.Vpn.VpnLocation VirtualLocation { get => _virtualLocation; set => SetProperty(ref _virtualLocation, value); }
    }
}
