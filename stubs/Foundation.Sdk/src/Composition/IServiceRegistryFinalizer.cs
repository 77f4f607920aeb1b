// Stands in for the registry finalizer contract of Foundation.Composition in the maker's SDK,
// which is not available.
using System.Threading.Tasks;

namespace Foundation.Composition
{
    /// <summary>Shuts the service registry down when the application ends.</summary>
    public interface IServiceRegistryFinalizer
    {
        Task Execute();
    }
}
