/*
 * Exposes the default endpoint address, binding and per-operation timeout for RPC connections.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Foundation.Rpc;

public interface IRpcConfiguration
{
    EndpointAddress DefaultEndpointAddress { get; }
    TimeSpan DefaultOperationTimeout { get; }
    Binding DefaultBinding { get; }
}
