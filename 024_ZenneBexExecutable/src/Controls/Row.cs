using System.Windows.Controls;

namespace ZenneBex.Executable.Controls
{
    /// <summary>
    /// One row of a dialog's form: it holds one label or value.
    /// </summary>
    public class Row : ContentControl
    {
    }
}
