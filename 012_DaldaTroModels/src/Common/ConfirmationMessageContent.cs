/*
 * Holds the text of a yes/no confirmation dialog with its boolean result, plus a one-message
 * variant; both derive from BaseEntity but use plain auto-properties.
 */
using DaldaTro.Models.AVModels;

namespace DaldaTro.Models.Common
{
    public class ConfirmationMessageContent : BaseEntity
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string NoText { get; set; }
        public string YesText { get; set; }
        public bool DialogResult { get; set; }
    }

    public class MessageContent : BaseEntity
    {
        public string Message { get; set; }
    }
}
