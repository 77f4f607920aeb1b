/*
 * Contract for a dialog that DialogManagerService can close on request.
 */
namespace DaldaTro.Diagnostics.ViewModels.Popup
{
    public interface IClosableDialog
    {
        void CloseDialog();
    }
}
