// Stands in for the computer system facts of Foundation.Common.Bcl in the maker's SDK, which are
// not available: what the SDK bootstrapper registers about this machine.
using System;

namespace Foundation.Common.Bcl
{
    public interface IComputerSystem
    {
        string MachineName { get; }
    }

    public sealed class ComputerSystem : IComputerSystem
    {
        public string MachineName => Environment.MachineName;
    }
}
