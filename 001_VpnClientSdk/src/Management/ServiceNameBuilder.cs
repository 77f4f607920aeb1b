/*
 * Builds a service name from an application name and version, exposed as a string through ToString
 * or implicit conversion.
 */
using System;
using Foundation.Annotations;

namespace Vpn.Client.Sdk.Management
{
    public sealed class ServiceNameBuilder
    {
        private readonly string _value;

        public ServiceNameBuilder(string appName, Version version, int fieldCount = 3)
        {
            Check.NotNull(appName, nameof(appName));
            Check.NotNull(version, nameof(version));

            _value = appName + ".Service." + version.ToString(fieldCount);
        }

        public static implicit operator string(ServiceNameBuilder builder)
        {
            Check.NotNull(builder, nameof(builder));
            return builder._value;
        }

        public override string ToString() => _value;
    }
}
