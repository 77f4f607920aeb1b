namespace DaldaTro.Models.Common
{
    /// <summary>
    /// Text and icon of a toast shown by the main window.
    /// </summary>
    public class ToastMessageContent
    {
        public string Title { get; set; }
        public NotificationIcon Icon { get; set; }
    }
}
