/*
 * Single-message payload whose plain auto-property raises no change notification.
 */
using DaldaTro.Diagnostics.Models.AVModels;

namespace DaldaTro.Diagnostics.Models.Common
{
    public class MessageContent : BaseEntity
    {
        public string Message { get; set; }
    }
}
