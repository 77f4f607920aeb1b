/*
 * Empty data-contract query; its type alone identifies the request.
 */
using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries;

[DataContract]
public sealed class BandwidthFor24HoursAsyncQuery : Query
{
}
