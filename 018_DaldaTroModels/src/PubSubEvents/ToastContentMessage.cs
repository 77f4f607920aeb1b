namespace DaldaTro.Models.PubSubEvents
{
    #region Namespaces

    using Prism.Events;
    using DaldaTro.Models.Common;

    #endregion Namespaces

    /// <summary>
    /// Carries a toast for the main window to show.
    /// </summary>
    public class ToastContentMessage : PubSubEvent<ToastMessageContent>
    {
    }
}
