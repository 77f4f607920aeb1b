using Foundation.Tracking;

namespace Vpn.Client.Interface.Tracking.VL
{
    /// <summary>
    /// Virtual location tracking class. Called when user selects a virtual location in a map.
    /// </summary>
    public interface IVirtualLocationSelected : IMetaEvent<IVirtualLocationSelected>
    {
        /// <summary>
        /// Location the user just selected to connect to.
        /// </summary>
        string Location { get; set; }
    }
}
