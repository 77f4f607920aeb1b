// Stands in for the event bus of Foundation.Common.Events in the maker's SDK, which is not
// available: the in-process bus that the SDK bootstrapper registers (nothing publishes on it).
namespace Foundation.Common.Events
{
    /// <summary>Hands a published event to each subscriber of its type.</summary>
    public interface IEventBus
    {
    }

    public sealed class EventBus : IEventBus
    {
    }
}
