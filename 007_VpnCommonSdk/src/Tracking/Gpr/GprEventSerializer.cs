/*
 * Turns one tracking event into UTF-8 JSON bytes holding its construction time, name and
 * properties under the keys time, name and data.
 */
using System.Collections.Generic;
using System.Text;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Tracking;
using Foundation.Tracking.Distribution.Events;

namespace Vpn.Common.Sdk.Tracking.Gpr
{
    internal sealed class GprEventSerializer : IEventSerializer
    {
        public byte[] SerializeEvent([NotNull] TrackMetadata metadata)
        {
            Check.NotNull(metadata, nameof(metadata));

            // The time is Unix milliseconds, so an event built one second after the epoch gets
            // time 1000.
            string json = new Dictionary<string, object>
            {
                {"time", metadata.ConstructionTime.ToUnixTimeMilliseconds()},
                {"name", metadata.EventName},
                {"data", metadata.Properties}
            }.ToJson(false, true);

            return Encoding.UTF8.GetBytes(json);
        }
    }
}
