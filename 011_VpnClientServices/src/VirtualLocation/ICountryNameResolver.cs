namespace Vpn.Client.Services.VirtualLocation
{
    /// <summary>
    /// Maps a country code to a display name.
    /// </summary>
    public interface ICountryNameResolver
    {
        /// <summary>
        /// Resolves country code (ISO 3166-1 alpha-2) to country name.
        /// </summary>
        /// <param name="code">Country code (ISO 3166-1 alpha-2).</param>
        /// <returns>Country name, <c>null</c> if not resolved.</returns>
        string Resolve(string code);
    }
}
