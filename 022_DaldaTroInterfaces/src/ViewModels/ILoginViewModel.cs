/*
 * Gives the login view model the same pair of parameterless data calls.
 */
namespace DaldaTro.Interfaces.ViewModels
{
    public interface ILoginViewModel
    {
        void InitializeData();

        void CleanData();
    }
}
