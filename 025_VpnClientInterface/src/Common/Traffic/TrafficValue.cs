/*
 * Expresses a byte count in a binary unit, dividing by 1024 once per unit step, for display.
 * Negative counts are clamped to zero. The unit is either given or chosen automatically.
 */
using System;
using System.Globalization;

namespace Vpn.Client.Interface.Common.Traffic
{
    public class TrafficValue
    {
        private readonly double _value;
        private readonly long _bytes;
        private readonly TrafficUnit _unit;

        /// <summary>
        /// The unit is the largest one in which the value is at least 1.
        /// </summary>
        public TrafficValue(long bytes)
            : this(bytes, GetTrafficUnit(bytes))
        {
        }

        public TrafficValue(long bytes, TrafficUnit unit, bool round = true)
        {
            bytes = Math.Max(bytes, 0);

            var pow = (int) unit;
            // The unit's enum number is used as the power of 1024, so the units must be numbered
            // consecutively from Bytes.
            var value = bytes / Math.Pow(1024, pow);

            // Units below MB are floored to whole numbers, while MB and above keep their fraction.
            // For example, 1536 bytes at power 1 gives 1.5, which is floored to 1 for a unit below
            // MB.
            if (round && (int) unit < (int) TrafficUnit.MB)
                value = Math.Floor(value);

            _bytes = bytes;
            _value = value;
            _unit = unit;
        }

        public double Value => _value;

        public long Bytes => _bytes;

        public TrafficUnit Unit => _unit;

        private static TrafficUnit GetTrafficUnit(long d)
        {
            d = Math.Max(d, 0);

            var unit = TrafficUnit.Bytes;
            // The count is divided while it is at least 1024, and the unit number stops at 5. For
            // example, 5,000,000 becomes 4882 and then 4, which is two steps above Bytes.
            for (; d >= 1024 && (int) unit < 5; d /= 1024, unit = unit + 1) ;

            return unit;
        }

        /// <summary>
        /// The output always has two decimals in invariant culture and carries no unit suffix.
        /// </summary>
        public override string ToString() => Value.ToString("F2", CultureInfo.InvariantCulture);
    }
}
