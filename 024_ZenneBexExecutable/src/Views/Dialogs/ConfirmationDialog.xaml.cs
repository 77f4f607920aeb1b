/*
 * A confirmation dialog view that keeps its Unity-injected view model in DataContext; the
 * ViewModel getter is only a cast, so it returns null until injection or assignment happens.
 */
using System.Windows.Controls;
using Unity;
using Vpn.Client.Interface.ViewModels.Dialogs;

namespace ZenneBex.Executable.Views.Dialogs;

public partial class ConfirmationDialog : UserControl
{
	[Dependency]
	internal ConfirmationDialogViewModel ViewModel
	{
		get
		{
			return (ConfirmationDialogViewModel)base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public ConfirmationDialog()
	{
		InitializeComponent();
	}
}
