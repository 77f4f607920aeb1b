/*
 * Holds a confirmation's title, message, button labels and boolean answer; these auto-properties
 * skip SetProperty, so they raise no change notifications.
 */
using DaldaTro.Diagnostics.Models.AVModels;

namespace DaldaTro.Diagnostics.Models.Common
{
    public class ConfirmationMessageContent : BaseEntity
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string NoText { get; set; }
        public string YesText { get; set; }
        public bool DialogResult { get; set; }
    }
}
