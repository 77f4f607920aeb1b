/*
 * Holds a notification's title, its message lines and the NotificationIcon to show; Messages
 * starts as null.
 */
using System.Collections.Generic;

namespace DaldaTro.Diagnostics.Models.Common
{
    public class NotificationBoxContent
    {
        public string Title { get; set; }
        public List<string> Messages { get; set; }
        public NotificationIcon Icon { get; set; }
    }
}
