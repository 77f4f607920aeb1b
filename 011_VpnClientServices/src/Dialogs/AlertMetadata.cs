/*
 * Positional record pairing an alert's message text with its placement value.
 */
namespace Vpn.Client.Services.Dialogs; 

public sealed record AlertMetadata(string Message, string Placement);
