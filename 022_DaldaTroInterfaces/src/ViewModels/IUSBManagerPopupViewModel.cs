/*
 * Gives the USB manager popup view model the same pair of parameterless calls.
 */
namespace DaldaTro.Interfaces.ViewModels
{
    public interface IUSBManagerPopupViewModel
    {
        void InitializeData();

        void CleanData();
    }
}
