namespace DaldaTro.Diagnostics.Models.Ticket
{
    /// <summary>
    /// Support report ticket; DaldaTroDiagnosticsViewModels imports its static members, and uses
    /// none of them yet.
    /// </summary>
    public static class UdSupportReport
    {
    }
}
