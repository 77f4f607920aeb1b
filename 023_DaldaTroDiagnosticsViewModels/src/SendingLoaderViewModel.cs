/*
 * Declares an internal class that has only an empty parameterless constructor.
 */
namespace DaldaTro.Diagnostics.ViewModels
{
    class SendingLoaderViewModel
    {
        public SendingLoaderViewModel()
        {
        }
    }
}
