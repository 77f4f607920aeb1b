/*
 * Holds a notification's title, a list of message lines and one NotificationIcon kind to show with
 * them.
 */
using System.Collections.Generic;

namespace DaldaTro.Models.Common
{
    public enum NotificationIcon { Information, Error, Warning, Exclaimation, Question, Success }

    public class NotificationBoxContent
    {
        public string Title { get; set; }
        public List<string> Messages { get; set; }
        public NotificationIcon  Icon { get; set; }

    }
}
