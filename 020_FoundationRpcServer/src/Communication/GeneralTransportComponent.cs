using Foundation.Annotations;
using Foundation.Composition;

namespace Foundation.Rpc.Communication
{
    /// <summary>
    /// Makes the server's own queries, responses and callbacks known to the channel serializer.
    /// </summary>
    public sealed class GeneralTransportComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));

            KnownTypesHelper.RegisterAssembly(typeof(GeneralTransportComponent).Assembly);
        }
    }
}
