/*
 * General-purpose data-contract response whose only serialized member is a boolean Value.
 */
using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries;

[DataContract]
public sealed class BooleanResponse : Response
{
	[DataMember]
	public bool Value { get; set; }
}
