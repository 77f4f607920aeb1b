/*
 * Lets a handler accept a TBase only when its runtime type is TDerived. AsHandleable narrows the
 * item for use after CanHandle has succeeded.
 */
using Foundation.Annotations;

namespace Foundation.Rpc.Server
{
    public abstract class Handler<TBase, TDerived> : ICanHandle<TBase>
        where TBase : class where TDerived : TBase
    {
        public bool CanHandle(TBase item)
        {
            return item is TDerived;
        }

        protected TDerived AsHandleable(TBase item)
        {
            return Check.OfType<TBase, TDerived>(item, nameof(item));
        }
    }
}
