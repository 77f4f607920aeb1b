/*
 * Lets callers pass an alert record instead of separate arguments. Each extension null-checks the
 * service and the record, deconstructs the record positionally and forwards its fields to the
 * matching IAlertService method.
 */
using Foundation.Annotations;

namespace Vpn.Client.Services.Dialogs;

public static class AlertServiceExtensions {
    
    public static void ShowError(this IAlertService me, AlertMetadata metadata) {
        Check.NotNull(me, nameof(me));
        // Check.NotNull hands back its argument, so the checked record is deconstructed in the
        // same statement.
        var (message, placement) = Check.NotNull(metadata, nameof(metadata));
        me.ShowError(message, placement);
    }
    
    public static void ShowErrorWithAction(this IAlertService me, AlertMetadataEx metadata) {
        Check.NotNull(me, nameof(me));
        var (message, actionTitle, actionCommand, placement) = Check.NotNull(metadata, nameof(metadata));
        me.ShowErrorWithAction(message, actionTitle, actionCommand, placement);
    }
    
    public static void ShowSuccess(this IAlertService me, AlertMetadata metadata) {
        Check.NotNull(me, nameof(me));
        var (message, placement) = Check.NotNull(metadata, nameof(metadata));
        me.ShowSuccess(message, placement);
    }
}
