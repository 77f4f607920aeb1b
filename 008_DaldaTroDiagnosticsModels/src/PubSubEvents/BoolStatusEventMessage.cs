/*
 * Prism pub/sub event whose subscribers receive a BoolStatusEvent payload.
 */
using Prism.Events;
using DaldaTro.Diagnostics.Models.AVModels;

namespace DaldaTro.Diagnostics.Models.PubSubEvents
{
    public class BoolStatusEventMessage : PubSubEvent<BoolStatusEvent> { }
}
