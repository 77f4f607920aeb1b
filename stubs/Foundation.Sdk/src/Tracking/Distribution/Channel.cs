// Stands in for the batch adapters of Foundation.Tracking.Distribution.Channel in the maker's SDK
// (how a batch of event records is written into a request body), which is not available.
using System;
using System.IO;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Tracking.Distribution.Storage;

namespace Foundation.Tracking.Distribution.Channel
{
    /// <summary>Writes the records of one batch.</summary>
    public interface IBatchAdapter : IDisposable
    {
        Task WriteRecord(EventRecord record);
    }

    public interface IBatchAdapterFactory
    {
        IBatchAdapter CreateStreamAdapter(Stream stream, bool ownStream);
    }

    /// <summary>A batch adapter that writes into a stream, which it closes only if it owns it.</summary>
    public abstract class BaseStreamBatchAdapter : IBatchAdapter
    {
        private readonly bool _ownStream;

        protected BaseStreamBatchAdapter(Stream stream, bool ownStream)
        {
            OutputStream = Check.NotNull(stream, nameof(stream));
            _ownStream = ownStream;
        }

        protected Stream OutputStream { get; }

        public abstract Task WriteRecord(EventRecord record);

        public void Dispose()
        {
            if (_ownStream)
            {
                OutputStream.Dispose();
            }
        }
    }
}
