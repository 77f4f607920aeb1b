// Stands in for Foundation.Common.Data.Declarative of the maker's SDK, which is not available: a
// declared data contract (an interface whose object DataContract.Create makes) that copies itself
// (nothing here asks it for a copy).
namespace Foundation.Common.Data.Declarative
{
    public interface ICloneable<out T>
    {
    }
}
