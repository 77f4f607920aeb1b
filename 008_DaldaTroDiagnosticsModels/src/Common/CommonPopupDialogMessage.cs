/*
 * Carries a popup dialog's settings and its outcome. A null height, width or DialogResult means no
 * value was given, which is distinct from zero or false.
 */
namespace DaldaTro.Diagnostics.Models.Common
{
    public class CommonPopupDialogMessage
    {
        public string DialogTitle { get; set; }

        public object DataContext { get; set; }

        public int? DialogHeight { get; set; }

        public int? DialogWidth { get; set; }

        public string DialogRegion { get; set; }

        public object SelectedObject { get; set; }

        public bool OnlyForSelection { get; set; }

        public bool? DialogResult { get; set; }
    }
}
