namespace DaldaTro.Diagnostics.Interfaces.ViewModels
{
    /// <summary>
    /// View model of the whole diagnostics tool.
    /// </summary>
    public interface IDaldaTroDiagnosticsViewModel
    {
    }
}
