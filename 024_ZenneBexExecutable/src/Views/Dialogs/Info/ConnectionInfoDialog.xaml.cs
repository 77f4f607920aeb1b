/*
 * An info dialog view whose Unity-injected view model lives in DataContext, so bindings in its
 * markup resolve against it; ViewModel simply casts DataContext back to that type.
 */
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Dialogs.Info;
using Unity;

namespace ZenneBex.Executable.Views.Dialogs.Info;

public sealed partial class ConnectionInfoDialog : UserControl
{
	[Dependency]
	internal ConnectionInfoDialogViewModel ViewModel
	{
		get
		{
			return (ConnectionInfoDialogViewModel)base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public ConnectionInfoDialog()
	{
		InitializeComponent();
	}
}
