/*
 * Wraps a given stream in a GprStreamBatchAdapter and passes the ownStream flag through unchanged.
 */
using System.IO;
using Foundation.Annotations;
using Foundation.Tracking.Distribution.Channel;

namespace Vpn.Common.Sdk.Tracking.Gpr
{
    internal sealed class GprBatchAdapterFactory : IBatchAdapterFactory
    {
        public IBatchAdapter CreateStreamAdapter([NotNull] Stream stream, bool ownStream)
        {
            return new GprStreamBatchAdapter(stream, ownStream);
        }
    }
}
