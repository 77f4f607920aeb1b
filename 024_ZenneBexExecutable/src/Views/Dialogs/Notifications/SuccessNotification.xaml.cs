/*
 * A success notification view using the same AlertViewModel type as the error notification,
 * injected by Unity and kept as DataContext, which ViewModel casts back.
 */
using System.Windows.Controls;
using Unity;
using Vpn.Client.Interface.ViewModels.Dialogs;

namespace ZenneBex.Executable.Views.Dialogs.Notifications;

public sealed partial class SuccessNotification : UserControl
{
	[Dependency]
	internal AlertViewModel ViewModel
	{
		get
		{
			return (AlertViewModel)base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public SuccessNotification()
	{
		InitializeComponent();
	}
}
