/*
 * Carries the settings for opening a popup dialog and its outcome; height, width and result are
 * nullable, so each may have no value.
 */
namespace DaldaTro.Models.Common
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
