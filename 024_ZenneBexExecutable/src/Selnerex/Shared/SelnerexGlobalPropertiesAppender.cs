/*
 * Adds the product's device hash, under the key deviceHash, as a global property on the
 * super-property appender when Initialize runs. The constructor only checks and stores both
 * dependencies.
 */
using Foundation.Annotations;
using Foundation.Composition;
using Foundation.Sdk;
using Foundation.Tracking.Distribution.Events;

namespace Selnerex.Shared
{
    internal class SelnerexGlobalPropertiesAppender : IContainerScopeService
    {
        private readonly IProductInstance _prodInst;

        private readonly ISuperPropertyAppender _propAppend;

        public SelnerexGlobalPropertiesAppender(IProductInstance product, ISuperPropertyAppender superPropertyAppender)
        {
            Check.NotNull(product, "product");
            Check.NotNull(superPropertyAppender, "superPropertyAppender");

            _prodInst   = product;
            _propAppend = superPropertyAppender;
        }

        public void Initialize()
        {
            // DeviceHash.Value is read here rather than in the constructor, so it reflects the
            // product when the scope initializes.
            _propAppend.AddGlobalProperty("deviceHash", _prodInst.DeviceHash.Value);
        }
    }
}
