// Stands in for Foundation.Vpn.VpnLocation of the maker's SDK, which is not available.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Foundation.Vpn
{
    /// <summary>
    /// A virtual location, named by its code.
    /// </summary>
    [DataContract]
    public class VpnLocation
    {
        /// <summary>
        /// No particular location: the service picks one.
        /// </summary>
        public static readonly VpnLocation Any = new VpnLocation(string.Empty);

        /// <summary>Ends the code of a location that picks the best server inside it; alone, the best of all.</summary>
        public const string AutoPostfix = "*";

        /// <summary>The best of the free locations.</summary>
        public const string FreeAutoPostfix = "FREE*";

        public const string SpecialCode = "SPECIAL";

        public const string MikrotikCode = "MIKROTIK";

        public VpnLocation(string code)
            : this(code, null)
        {
        }

        public VpnLocation(string code, IEnumerable<string> innerLocations)
        {
            Code = code;
            SubLocations = (innerLocations ?? Array.Empty<string>()).Select(c => new VpnLocation(c)).ToList();
        }

        /// <summary>The locations inside this one (a country's cities).</summary>
        [DataMember]
        public ICollection<VpnLocation> SubLocations { get; private set; }

        /// <summary>True for the locations the service picks a server in by itself, and the special ones.</summary>
        public static bool IsSpecial(string code)
        {
            return !string.IsNullOrEmpty(code)
                   && (code.EndsWith(AutoPostfix, StringComparison.Ordinal)
                       || string.Equals(code, SpecialCode, StringComparison.OrdinalIgnoreCase)
                       || string.Equals(code, MikrotikCode, StringComparison.OrdinalIgnoreCase));
        }

        [DataMember]
        public string Code { get; private set; }

        public override string ToString()
        {
            return Code;
        }
    }
}
