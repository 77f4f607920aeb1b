// Stands in for the feature flags of Foundation.Sdk.Features in the maker's SDK, which are not
// available: a feature key, the manager that tells whether a feature is on, and the local flags.
using System;
using System.Runtime.Serialization;
using Foundation.Annotations;

namespace Foundation.Sdk.Features
{
    /// <summary>The name of a feature; two keys with the same name are equal.</summary>
    [DataContract]
    public sealed class FeatureKey : IEquatable<FeatureKey>
    {
        public FeatureKey(string name)
        {
            Name = Check.NotEmpty(name, nameof(name));
        }

        [DataMember]
        public string Name { get; private set; }

        public static explicit operator FeatureKey(string name) => new FeatureKey(name);

        public bool Equals(FeatureKey other) => other != null && string.Equals(Name, other.Name, StringComparison.Ordinal);

        public override bool Equals(object obj) => Equals(obj as FeatureKey);

        public override int GetHashCode() => StringComparer.Ordinal.GetHashCode(Name ?? string.Empty);

        public override string ToString() => Name;
    }

    /// <summary>A feature flag changed (nothing here reads which).</summary>
    public sealed class FeatureChangedEventArgs : EventArgs
    {
        public FeatureChangedEventArgs(FeatureKey featureKey, bool isEnabled)
        {
        }
    }

    public interface IFeatureManager
    {
        bool IsFeatureEnabled(FeatureKey featureKey);
    }

    /// <summary>Tells which features this process knows itself.</summary>
    public interface IFeatureExistence
    {
        bool IsFeatureExist(FeatureKey featureKey);
    }
}

namespace Foundation.Sdk.Features
{
    using Foundation.Composition;

    /// <summary>
    /// The flags this process knows itself; it knows none, so every flag is asked of the feature
    /// manager that decorates it (the client's asks the VPN service).
    /// </summary>
    public sealed class LocalFeatureManager : IFeatureManager, IFeatureExistence
    {
        public bool IsFeatureExist(FeatureKey featureKey) => false;

        public bool IsFeatureEnabled(FeatureKey featureKey) => false;
    }

    /// <summary>Registers the local feature flags as the feature manager and the feature existence.</summary>
    public sealed class FeaturesCoreComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));
            registrar.RegisterSingleton<IFeatureManager, IFeatureExistence, LocalFeatureManager>();
        }
    }
}
