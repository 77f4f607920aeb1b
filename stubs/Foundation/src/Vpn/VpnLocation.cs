// Stands in for Foundation.Vpn.VpnLocation of the maker's SDK, which is not available.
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

        public VpnLocation(string code)
        {
            Code = code;
        }

        [DataMember]
        public string Code { get; private set; }

        public override string ToString()
        {
            return Code;
        }
    }
}
