// Stands in for the calendar time service of Foundation.Common.Time in the maker's SDK, which is
// not available: the clock that the desktop SDK module registers.
using System;

namespace Foundation.Common.Time
{
    /// <summary>The current calendar time.</summary>
    public interface ICalendarTimeService
    {
        DateTimeOffset Now { get; }
    }

    /// <summary>Reads the system clock.</summary>
    public sealed class SystemCalendarTimeService : ICalendarTimeService
    {
        public DateTimeOffset Now => DateTimeOffset.Now;
    }
}
