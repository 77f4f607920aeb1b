using Foundation.Tracking;

namespace Vpn.Client.Interface.Tracking.VL
{
    /// <summary>
    /// Virtual location tracking class. Called when user selects a virtual location to connect to.
    /// </summary>
    public interface ISelectVirtualLocation : IMetaEvent<ISelectVirtualLocation>
    {
        /// <summary>
        /// Location the user just selected to connect to.
        /// </summary>
        string Notes { get; set; }
    }
}
