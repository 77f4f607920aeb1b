// Stands in for Foundation.ServiceDiscovery of the maker's SDK (service configuration that is
// discovered at run time), which is not available: the configuration contracts that the parts read.
using System;
using System.Collections.Generic;
using System.Configuration;

namespace Foundation.ServiceDiscovery.Configuration
{
    /// <summary>Discovers a service's configuration; the observable yields each configuration found.</summary>
    public interface IServiceConfigurationDiscoverer<T>
    {
        T DefaultConfiguration { get; }

        IObservable<T> GetObservable();
    }
}

namespace Foundation.ServiceDiscovery.Configuration.Gpr
{
    /// <summary>The tracking endpoints that service discovery hands out.</summary>
    public sealed class GprDomains
    {
        public GprDomains(IEnumerable<Uri> domains)
        {
            Domains = domains ?? throw new ArgumentNullException(nameof(domains));
        }

        public IEnumerable<Uri> Domains { get; }
    }

    /// <summary>The tracking endpoints that are used before discovery has answered.</summary>
    public sealed class GprEndpoints
    {
        /// <summary>
        /// The application setting "GprEndpoint" (appSettings), else the local tracking stand-in's
        /// address.
        /// </summary>
        public static readonly GprEndpoints Default = new GprEndpoints(new EndpointSet(new[]
        {
            new Uri(ConfigurationManager.AppSettings["GprEndpoint"] ?? "http://127.0.0.1:5102/")
        }));

        public GprEndpoints(EndpointSet endpoints)
        {
            Endpoints = endpoints ?? throw new ArgumentNullException(nameof(endpoints));
        }

        public EndpointSet Endpoints { get; }

        public sealed class EndpointSet
        {
            public EndpointSet(IEnumerable<Uri> direct)
            {
                Direct = direct ?? throw new ArgumentNullException(nameof(direct));
            }

            public IEnumerable<Uri> Direct { get; }
        }
    }
}

namespace Foundation.ServiceDiscovery.Configuration.Experiments
{
    /// <summary>The experiments that service discovery switches on or off, by name.</summary>
    public sealed class ExperimentsSettings : IEnumerable<KeyValuePair<string, Experiment>>
    {
        private readonly IReadOnlyDictionary<string, Experiment> _experiments;

        public ExperimentsSettings(IReadOnlyDictionary<string, Experiment> experiments)
        {
            _experiments = experiments ?? throw new ArgumentNullException(nameof(experiments));
        }

        public IEnumerator<KeyValuePair<string, Experiment>> GetEnumerator() => _experiments.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class Experiment
    {
        public Experiment(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; }
    }
}
