/*
 * Product settings whose default virtual location code is always "tr", assigned in the
 * constructor.
 */
using Foundation.Annotations;
using Foundation.Sdk;

namespace Selnerex.Shared
{
    internal sealed class SelnerexProductSettings : IProductSettings
    {
        private readonly string virtualLocationCodeTr;

        public SelnerexProductSettings()
        {
            virtualLocationCodeTr = "tr";
        }

        public string DefaultVirtualLocationCode => virtualLocationCodeTr;
    }
}
