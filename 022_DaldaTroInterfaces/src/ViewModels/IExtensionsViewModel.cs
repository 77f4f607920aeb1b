/*
 * Exposes two parameterless calls, InitializeData and CleanData, for an extensions view model.
 */
namespace DaldaTro.Interfaces.ViewModels
{
    public interface IExtensionsViewModel
    {
        void InitializeData();

        void CleanData();
    }
}
