using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Foundation.Rpc;

/// <summary>
/// A request for data; the service answers it with a <see cref="Response"/>.
/// </summary>
[DataContract]
[KnownType(nameof(EnumerateKnownTypes))]
public abstract class Query
{
    private static IEnumerable<Type> EnumerateKnownTypes()
    {
        return KnownTypesHelper.EnumerateCommandQueryKnownTypes(null);
    }
}

/// <summary>
/// The answer to a <see cref="Query"/>.
/// </summary>
[DataContract]
[KnownType(nameof(EnumerateKnownTypes))]
public abstract class Response
{
    private static IEnumerable<Type> EnumerateKnownTypes()
    {
        return KnownTypesHelper.EnumerateCommandQueryKnownTypes(null);
    }
}

/// <summary>
/// A request to do something; it has no answer but its completion or fault.
/// </summary>
[DataContract]
[KnownType(nameof(EnumerateKnownTypes))]
public abstract class Command
{
    private static IEnumerable<Type> EnumerateKnownTypes()
    {
        return KnownTypesHelper.EnumerateCommandQueryKnownTypes(null);
    }
}

/// <summary>
/// A notification the service pushes to its subscribed clients.
/// </summary>
[DataContract]
[KnownType(nameof(EnumerateKnownTypes))]
public abstract class Callback
{
    private static IEnumerable<Type> EnumerateKnownTypes()
    {
        return KnownTypesHelper.EnumerateCallbackKnownTypes(null);
    }
}
