/*
 * Alert record carrying a message, action title and command, and placement.
 */
using System.Windows.Input;

namespace Vpn.Client.Services.Dialogs; 

public sealed record AlertMetadataEx(string Message, string ActionTitle, ICommand ActionCommand, string Placement);
