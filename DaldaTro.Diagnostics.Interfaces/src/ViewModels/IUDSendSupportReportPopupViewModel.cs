namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// Support report popup; InitializeData runs before each show.
    /// </summary>
    public interface IUDSendSupportReportPopupViewModel
    {
        void InitializeData();
    }
}
