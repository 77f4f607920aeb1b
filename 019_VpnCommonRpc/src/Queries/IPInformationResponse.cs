/*
 * Data-contract response carrying one IPInformation, declared as a known type. The constructor
 * presets IPInformation.Empty, so a newly constructed response never holds null.
 */
using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries;

[KnownType(typeof(IPInformation))]
[DataContract]
public sealed class IPInformationResponse : Response
{
    [DataMember]
    public IPInformation Value { get; init; }

    public IPInformationResponse()
    {
        Value = IPInformation.Empty;
    }
}
