namespace DaldaTro.Models.PubSubEvents
{
    #region Namespaces

    using Prism.Events;
    using DaldaTro.Models.AVModels;

    #endregion Namespaces

    /// <summary>
    /// Published when a scan starts, pauses, resumes or stops.
    /// </summary>
    public class ScanningStatusEventMessage : PubSubEvent<ScanStatusUIEntity>
    {
    }
}
