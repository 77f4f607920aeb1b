/*
 * Composition component that first checks the registrar is not null. It then registers this
 * assembly's types with KnownTypesHelper and binds IRpcConfiguration to a single shared
 * RpcConfiguration.
 */
using Foundation.Annotations;
using Foundation.Composition;
using Foundation.Rpc;

namespace Vpn.Common.Rpc;

public sealed class RpcCommonComponent : ICompositionComponent
{
    public void Register(ICompositionRegistrar registrar)
    {
        Check.NotNull(registrar, "registrar");
        KnownTypesHelper.RegisterAssembly(GetType().Assembly);
        CompositionRegistrarExtensions.RegisterSingleton<IRpcConfiguration, RpcConfiguration>(registrar);
    }
}
