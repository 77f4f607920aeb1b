/*
 * Declares three Prism pub/sub events, each typed to the model it carries from publisher to
 * subscribers.
 */
using Prism.Events;
using DaldaTro.Models.AVModels;

namespace DaldaTro.Models.PubSubEvents
{
    public class BoolStatusEventMessage : PubSubEvent<BoolStatusEvent>
    {}

    public class ScanningReportDataRecievedEventMessage : PubSubEvent<ScanThreatReportEntity>
    {}

    public class ScanningDataRecievedEventMessage : PubSubEvent<ScanStatusEntity>
    {}
}
