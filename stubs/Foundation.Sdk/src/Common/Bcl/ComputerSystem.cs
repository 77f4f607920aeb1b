// Stands in for the computer system facts of Foundation.Common.Bcl in the maker's SDK, which are
// not available: what the SDK bootstrapper registers about this machine (nothing asks it anything).
namespace Foundation.Common.Bcl
{
    public interface IComputerSystem
    {
    }

    public sealed class ComputerSystem : IComputerSystem
    {
    }
}
