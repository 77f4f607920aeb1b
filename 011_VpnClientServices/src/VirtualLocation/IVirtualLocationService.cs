/*
 * Events announce changes to the current and available locations, and CurrentLocation is settable
 * beside a read-only DefaultLocation. Async calls read and update quick and favorite location
 * codes and query free locations.
 */
namespace Vpn.Client.Services.VirtualLocation
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Foundation.Common;
    using Foundation.Vpn;

    public interface IVirtualLocationService
    {
        event ValueEventHandler<VpnLocation> CurrentLocationChanged;

        event ValueEventHandler<IReadOnlyCollection<VpnLocation>> AvailableLocationsChanged;

        IReadOnlyCollection<VpnLocation> AvailableLocations { get; }

        VpnLocation CurrentLocation { get; set; }

        VpnLocation DefaultLocation { get; }

        Task<bool> UpdateQuickLocations(string locationCode);

        Task<string[]> GetQuickLocations();

        Task<ICollection<VpnLocation>> GetFreeLocationsAsync(); 

        Task<string[]> GetFavoriteLocations();

        /// <summary>
        /// Takes the whole favorites array rather than a single code, unlike UpdateQuickLocations.
        /// </summary>
        Task<bool> UpdateFavoriteLocations(string[] favoriteLocations);
    }
}
