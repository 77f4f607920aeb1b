/*
 * Empty data-contract query with no members; its type alone identifies the request.
 */
using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries;

[DataContract]
public sealed class IPInformationQuery : Query
{
}
