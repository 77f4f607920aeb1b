using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Foundation.Rpc;

/// <summary>
/// Structured details of a failed operation; a contract assembly derives its own.
/// </summary>
[DataContract]
[KnownType(nameof(EnumerateKnownTypes))]
public abstract class Fault
{
    private static IEnumerable<Type> EnumerateKnownTypes()
    {
        return KnownTypesHelper.EnumerateFaultKnownTypes();
    }
}

/// <summary>
/// The fault every operation of the command-query channel declares: which operation failed, why,
/// and the structured details where the handler gave them.
/// </summary>
[DataContract]
public sealed class GenericOperationFault
{
    [DataMember]
    public string Operation { get; set; }

    [DataMember]
    public string Message { get; set; }

    [DataMember]
    public Fault Details { get; set; }
}
