/*
 * Helpers shared by the SDK tests: a loopback port number the OS had free, a new temporary
 * directory for each call, and an observable that hands out one fixed value.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Vpn.Client.Sdk.Tests
{
    internal static class TestSupport
    {
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 asks the OS for an unused port; the listener is stopped so the caller can
            // bind that number.
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string NewTempDirectory()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call gets its own
            // directory under a shared VpnClientSdkTests folder.
            var path = Path.Combine(Path.GetTempPath(), "VpnClientSdkTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>An observable that hands every subscriber the one value it holds.</summary>
    internal sealed class SingleValueObservable<T> : IObservable<T>
    {
        private readonly T _value;

        public SingleValueObservable(T value)
        {
            _value = value;
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            // OnNext is called synchronously inside Subscribe and OnCompleted never is; the
            // returned disposable does nothing.
            observer.OnNext(_value);
            return Foundation.Common.Disposable.Create(() => { });
        }
    }
}
