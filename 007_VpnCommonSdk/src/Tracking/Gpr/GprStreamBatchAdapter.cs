/*
 * Writes event records to a stream as newline-separated payloads. Each call writes a record's raw
 * bytes, adding a separator first for every record except the first, so the output has no leading
 * or trailing newline.
 */
using Foundation.Annotations;
using Foundation.Tracking.Distribution.Channel;
using Foundation.Tracking.Distribution.Storage;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;

namespace Vpn.Common.Sdk.Tracking.Gpr
{
    internal sealed class GprStreamBatchAdapter : BaseStreamBatchAdapter
    {
        // payloads in the conduit are separated by '\n'
        private readonly byte[] RecordSeparator = { (byte)'\n' };
        /// <summary>
        /// Counts records written through this adapter instance; it only decides whether a
        /// separator is needed.
        /// </summary>
        private int _recordCount;

        public GprStreamBatchAdapter([NotNull] Stream stream, bool takeOwn)
            : base(stream, takeOwn)
        {
            _recordCount = 0;
        }

        [SuppressMessage("ReSharper", "PossibleNullReferenceException", Justification = "Checked via Check class.")]
        [SuppressMessage("ReSharper", "ArgumentsStyleLiteral", Justification = "Naming assigned where used.")]
        public override async Task WriteRecord(EventRecord record)
        {
            Check.NotNull(record, nameof(record));

            // For records "a", "b", "c" the stream receives "a", then "\nb", then "\nc", giving
            // "a\nb\nc".
            if (_recordCount > 0)
            {
                await OutputStream.WriteAsync(RecordSeparator, 0, RecordSeparator.Length).ConfigureAwait(false);
            }

            // Record bytes are written unchanged, so any newline inside a payload would be read as
            // a record boundary.
            await OutputStream.WriteAsync(record.What, 0, record.What.Length).ConfigureAwait(false);
            _recordCount++;
        }
    }
}
