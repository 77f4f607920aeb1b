using System;

namespace Foundation.Rpc.Server
{
    /// <summary>
    /// An opened service host; disposing it asynchronously closes the host.
    /// </summary>
    public interface IWcfServiceHost : IAsyncDisposable, IDisposable
    {
    }
}
