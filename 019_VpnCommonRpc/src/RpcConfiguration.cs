/*
 * Builds the default named-pipe endpoint, binding and operation timeout once, in the constructor,
 * and exposes them only through read-only properties. Because the configuration is registered as a
 * singleton, every consumer shares these values.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using Foundation.Annotations;
using Foundation.Rpc;
using Foundation.Sdk;
using Vpn.Common.Rpc.Constants;

namespace Vpn.Common.Rpc;

internal sealed class RpcConfiguration : IRpcConfiguration
{
    private static readonly TimeSpan s_defaultOpenTimeout = TimeSpan.FromSeconds(5.0);

    private readonly EndpointAddress m_defaultEndpointAddress;

    private readonly TimeSpan m_defaultOperationTimeout;

    private readonly Binding m_defaultBinding;

    public EndpointAddress DefaultEndpointAddress => m_defaultEndpointAddress;

    public TimeSpan DefaultOperationTimeout => m_defaultOperationTimeout;

    public Binding DefaultBinding => m_defaultBinding;

    public RpcConfiguration([NotNull] IProductInstance productInstance)
    {
        Check.NotNull(productInstance, "productInstance");
        m_defaultEndpointAddress = new EndpointAddress(string.Format(CultureInfo.InvariantCulture, VpnRPCPipes.InterApplicationsCommunications, productInstance.PrimaryCanonicalName, productInstance.Version.ToString(3)));
        m_defaultOperationTimeout = TimeSpan.FromSeconds(60.0);
        // A ReceiveTimeout of MaxValue stops idle channels from timing out, and the size limits
        // and reader quotas are raised to their maximums.
        m_defaultBinding = new NetNamedPipeBinding
        {
            OpenTimeout = s_defaultOpenTimeout,
            ReceiveTimeout = TimeSpan.MaxValue,
            MaxBufferSize = int.MaxValue,
            MaxBufferPoolSize = 2147483647L,
            MaxReceivedMessageSize = 2147483647L,
            ReaderQuotas = XmlDictionaryReaderQuotas.Max
        };
    }
}
