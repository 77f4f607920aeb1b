/*
 * Supplies the service name, built from the product instance, and a wildcard pattern for the
 * service executable's file name.
 */
using Foundation.Annotations;
using Foundation.Sdk;
using Vpn.Client.Sdk.Management;

namespace ZenneBex.Executable
{
    internal sealed class SelnerexServiceNameInfo : IServiceNameInfo
    {
        private readonly string _serviceName;
        private readonly string _serviceExecutableName;

        public SelnerexServiceNameInfo(IProductInstance productInstance)
        {
            Check.NotNull(productInstance, nameof(productInstance));
            // The name is built from the product's primary canonical name, its version and the
            // number 3, then cast to string.
            _serviceName = (string)new ServiceNameBuilder(productInstance.PrimaryCanonicalName, productInstance.Version, 3);
            // The asterisk lets this match any executable name of the form
            // ZenneBex.Service.<part>.exe.
            _serviceExecutableName = @"ZenneBex.Service.*.exe";
        }

        public string ServiceName => _serviceName;
        public string ServiceExecutableName => _serviceExecutableName;
    }
}
