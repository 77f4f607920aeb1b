// Stands in for the calendar time service of Foundation.Common.Time in the maker's SDK, which is
// not available: the clock that the desktop SDK module registers (nothing reads it).
namespace Foundation.Common.Time
{
    /// <summary>The current calendar time.</summary>
    public interface ICalendarTimeService
    {
    }

    /// <summary>Reads the system clock.</summary>
    public sealed class SystemCalendarTimeService : ICalendarTimeService
    {
    }
}
