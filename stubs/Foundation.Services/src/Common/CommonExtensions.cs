// Stands in for helpers of Foundation.Common in the maker's SDK that the VPN services call, which
// are not available: raising events safely, argument checks as extensions, thread pool switching,
// completed tasks, URI and string helpers, logging codecs, query strings, instance id versions and
// writes that report failure.
using System;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Diagnostics;

namespace Foundation.Common
{
    /// <summary>Raises events so that one failing handler neither stops the others nor the raiser.</summary>
    public static class EventHandlerExtensions
    {
        public static void SafeEmit<T>(this ValueEventHandler<T> handler, object sender, T value)
        {
            if (handler == null)
            {
                return;
            }

            var args = new ValueEventArgs<T>(value);
            foreach (ValueEventHandler<T> single in handler.GetInvocationList())
            {
                Run(() => single(sender, args));
            }
        }

        public static void SafeInvoke<TArgs>(this EventHandler<TArgs> handler, object sender, TArgs args)
        {
            if (handler == null)
            {
                return;
            }

            foreach (EventHandler<TArgs> single in handler.GetInvocationList())
            {
                Run(() => single(sender, args));
            }
        }

        public static void SafeInvoke(this EventHandler handler, object sender, EventArgs args)
        {
            if (handler == null)
            {
                return;
            }

            foreach (EventHandler single in handler.GetInvocationList())
            {
                Run(() => single(sender, args));
            }
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                ExceptionPolicy.ReportException(ex);
            }
        }
    }

}

namespace Foundation.Annotations
{
    public static class CheckExtensions
    {
        /// <summary>The value itself; throws <see cref="ArgumentNullException"/> when it is null.</summary>
        public static T NotNull<T>(this T value, string parameterName = null)
            where T : class
        {
            return value ?? throw new ArgumentNullException(parameterName ?? "value");
        }
    }
}

namespace Foundation.Common.Diagnostics
{
    public static class ExceptionExtensions
    {
        /// <summary>Hands the exception to the exception policy (see <see cref="ExceptionPolicy"/>).</summary>
        public static void ReportException(this Exception exception)
        {
            ExceptionPolicy.ReportException(exception);
        }
    }
}

namespace Foundation.Common.Threading
{
    /// <summary>Moves the rest of an async method onto the thread pool.</summary>
    public static class ContextEx
    {
        /// <param name="forceYield">Yield even when already on a pool thread with no context.</param>
        public static ThreadPoolAwaitable SwitchToThreadPool(bool forceYield) => new ThreadPoolAwaitable(forceYield);

        public readonly struct ThreadPoolAwaitable : INotifyCompletion
        {
            private readonly bool _forceYield;

            public ThreadPoolAwaitable(bool forceYield)
            {
                _forceYield = forceYield;
            }

            public ThreadPoolAwaitable GetAwaiter() => this;

            public bool IsCompleted =>
                !_forceYield && SynchronizationContext.Current == null && Thread.CurrentThread.IsThreadPoolThread;

            public void OnCompleted(Action continuation) => ThreadPool.QueueUserWorkItem(_ => continuation());

            public void GetResult()
            {
            }
        }
    }

    public static class TaskServices
    {
        public static readonly Task<bool> TrueTask = Task.FromResult(true);

        public static readonly Task<bool> FalseTask = Task.FromResult(false);
    }
}

namespace Foundation.Common.Extensions
{
    public static class UriExtensions
    {
        /// <summary>The address of no page.</summary>
        public static readonly Uri BlankUri = new Uri("about:blank");
    }

    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);
    }
}

namespace Foundation.Common.Serialization
{
    /// <summary>How a value of a type is written to the log.</summary>
    public interface IBitCodec
    {
    }

    /// <summary>
    /// The codecs the log uses for types it does not write by default; the log here writes every
    /// value as it is, so none is kept.
    /// </summary>
    public static class BitCodec
    {
        public static void RegisterCodec(IBitCodec codec)
        {
        }

        public static IBitCodec CreateEnumCodec<T>()
            where T : struct, Enum
        {
            return new EnumCodec();
        }

        private sealed class EnumCodec : IBitCodec
        {
        }
    }
}

namespace Foundation.Common.Web
{
    public static class HttpHeaderUtility
    {
        /// <summary>The User-Agent of this system's browser engine, as the SDK's HTTP requests send it.</summary>
        public static readonly string SystemUserAgent = string.Format(
            System.Globalization.CultureInfo.InvariantCulture,
            "Mozilla/5.0 (Windows NT {0}.{1}; Win64; x64)",
            Environment.OSVersion.Version.Major,
            Environment.OSVersion.Version.Minor);
    }

    public static class UrlUtility
    {
        /// <summary>The parameters of a query string ("?a=1&amp;b=2"), decoded.</summary>
        public static NameValueCollection ParseQueryString(string query)
        {
            var result = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrEmpty(query))
            {
                return result;
            }

            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var index = pair.IndexOf('=');
                var name = Uri.UnescapeDataString((index < 0 ? pair : pair.Substring(0, index)).Replace('+', ' '));
                var value = index < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(index + 1).Replace('+', ' '));
                result.Add(name, value);
            }

            return result;
        }
    }
}

namespace Foundation.Common.Security.Instance
{
    /// <summary>The version of the scheme of this machine's instance id, kept in the system data.</summary>
    public static class InstanceIdVersionFactory
    {
        public const byte CurrentVersion = 2;
        private const string Key = "InstanceIdVersion";

        public static IValueProvider<byte> CreateVersionProvider(IDataContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException(nameof(container));
            }

            if (!container.TryRead(Key, out byte version))
            {
                version = CurrentVersion;
                container.TryWrite(Key, version);
            }

            return Valuable.CreateReadOnly(version);
        }
    }
}

namespace Foundation.Common.Data.Persistence
{
    public static class DataContainerWriteExtensions
    {
        /// <summary>Writes the value; false when the container could not take it.</summary>
        public static bool TryWrite<T>(this IDataContainer container, string key, T value)
        {
            try
            {
                container.Write(key, value);
                return true;
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException || ex is System.Runtime.Serialization.SerializationException)
            {
                ExceptionPolicy.ReportException(ex);
                return false;
            }
        }
    }
}
