namespace DaldaTro.Models.PubSubEvents
{
    #region Namespaces

    using Prism.Events;
    using DaldaTro.Models.AVModels;

    #endregion Namespaces

    /// <summary>
    /// Published when a USB drive has been added to the white list.
    /// </summary>
    public class USBManagerDriveWhitelistRecievedMessage : PubSubEvent<USBManagerEntity>
    {
    }
}
