namespace DaldaTro.Models.PubSubEvents
{
    #region Namespaces

    using Prism.Events;
    using DaldaTro.Models.AVModels;

    #endregion Namespaces

    /// <summary>
    /// Published for each progress message of the live update.
    /// </summary>
    public class LiveUpdateFileReceivedMessage : PubSubEvent<LiveUpdateStatusEntity>
    {
    }
}
