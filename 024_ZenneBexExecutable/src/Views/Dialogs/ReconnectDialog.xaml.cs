/*
 * A reconnect dialog view whose Unity-injected view model becomes DataContext; the ViewModel
 * getter casts DataContext, so another type there throws on read.
 */
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Dialogs;
using Unity;

namespace ZenneBex.Executable.Views.Dialogs;

public sealed partial class ReconnectDialog : UserControl
{
	[Dependency]
	internal ReconnectDialogViewModel ViewModel
	{
		get
		{
			return (ReconnectDialogViewModel)base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public ReconnectDialog()
	{
		InitializeComponent();
	}
}
