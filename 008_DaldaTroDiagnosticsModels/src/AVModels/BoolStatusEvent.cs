/*
 * Pairs an event name with a boolean value, published through BoolStatusEventMessage.
 */
namespace DaldaTro.Diagnostics.Models.AVModels
{
    public class BoolStatusEvent
    {
        public string EventName { get; set; } = default;
        public bool EventValue { get; set; } = default;
    }
}
