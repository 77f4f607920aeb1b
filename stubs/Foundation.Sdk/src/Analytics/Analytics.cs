// Stands in for Foundation.Analytics of the maker's SDK (Google Analytics parameters, their
// appenders and the client identification), which is not available.
using System;
using Foundation.Analytics.GA.Appender;
using Foundation.Analytics.GA.Parameters;
using Foundation.Analytics.Identification;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Composition;
using Foundation.Sdk;

namespace Foundation.Analytics.Identification
{
    /// <summary>How analytics tells this client apart from others.</summary>
    public interface IAnalyticsIdentification
    {
        IValueProvider<Guid> ClientId { get; }
    }

    public interface IAnalyticsIdentificationFactory
    {
        IAnalyticsIdentification Client(IValueProvider<Guid> clientIdProvider);
    }

    public sealed class AnalyticsIdentificationFactory : IAnalyticsIdentificationFactory
    {
        public IAnalyticsIdentification Client(IValueProvider<Guid> clientIdProvider)
        {
            return new ClientIdentification(Check.NotNull(clientIdProvider, nameof(clientIdProvider)));
        }

        private sealed class ClientIdentification : IAnalyticsIdentification
        {
            public ClientIdentification(IValueProvider<Guid> clientId)
            {
                ClientId = clientId;
            }

            public IValueProvider<Guid> ClientId { get; }
        }
    }
}

namespace Foundation.Analytics.GA.Parameters
{
    public interface IGoogleAnalyticsParameters
    {
        string TrackingId { get; }

        IAnalyticsIdentification Identification { get; }
    }

    public abstract class BaseGoogleAnalyticsParameters : IGoogleAnalyticsParameters
    {
        public abstract string TrackingId { get; }

        public abstract IAnalyticsIdentification Identification { get; }
    }
}

namespace Foundation.Analytics.GA.Appender
{
    /// <summary>Adds parameters to each analytics hit (the trackers here ask for none).</summary>
    public interface IAnalyticsParametersAppender
    {
    }

    /// <summary>The product's version as the application version parameter.</summary>
    public class ProductInstanceAppInfoParametersAppender : IAnalyticsParametersAppender
    {
        public ProductInstanceAppInfoParametersAppender(IProductInstance productInstance)
        {
        }

        /// <summary>The parameter's name; "av" (application version) unless overridden.</summary>
        protected virtual string NameOverride => "av";
    }
}

namespace Foundation.Analytics
{
    /// <summary>Registers the analytics client identification.</summary>
    public sealed class AnalyticsComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));
            registrar.RegisterSingleton<IAnalyticsIdentificationFactory, AnalyticsIdentificationFactory>();
        }
    }
}
