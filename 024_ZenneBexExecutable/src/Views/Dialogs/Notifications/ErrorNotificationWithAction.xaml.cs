/*
 * An error notification view carrying an ActionAlertViewModel that Unity injects after
 * construction into DataContext; until then ViewModel returns null, and afterwards it is a plain
 * cast.
 */
using System.Windows.Controls;
using Unity;
using Vpn.Client.Interface.ViewModels.Dialogs;

namespace ZenneBex.Executable.Views.Dialogs.Notifications;

public partial class ErrorNotificationWithAction : UserControl
{
	[Dependency]
	internal ActionAlertViewModel ViewModel
	{
		get
		{
			return (ActionAlertViewModel)base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public ErrorNotificationWithAction()
	{
		InitializeComponent();
	}
}
