/*
 * Reports whether a handler accepts an item; because T is contravariant, a handler for a base type
 * also accepts derived items.
 */
namespace Foundation.Rpc.Server
{
    public interface ICanHandle<in T> where T : class
    {
        bool CanHandle(T item);
    }
}
