// Stands in for Foundation.Sdk of the maker's SDK (the product's identity, settings and paths),
// which is not available: the contracts that the product implements and the parts read.
using System;
using System.Collections.Generic;
using Foundation.Common.Data;

namespace Foundation.Sdk
{
    public interface IStaticProductInfo
    {
        string PrimaryCanonicalName { get; }

        string TrackingAppName { get; }

        string PartnerApiCarrierID { get; }
    }

    public interface IProductInstance : IStaticProductInfo
    {
        string FullImageName { get; }

        string DisplayName { get; }

        ICollection<string> AlternativeCanonicalNames { get; }

        string Brand { get; }

        Version Version { get; }

        int Release { get; }

        string PackageId { get; }

        IValueProvider<string> Channel { get; }

        IValueProvider<string> ServiceDiscoveryChannel { get; }

        IValueProvider<string> Tag { get; }

        IValueProvider<string> DeviceHash { get; }
    }

    public interface IProductSettings
    {
        string DefaultVirtualLocationCode { get; }
    }

    public interface IPathCatalog
    {
        string ApplicationCommonDataPath { get; }

        string WriteRootCommonDataPath { get; }
    }
}
