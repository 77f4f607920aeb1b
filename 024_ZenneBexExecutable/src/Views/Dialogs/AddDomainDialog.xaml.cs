/*
 * A dialog view whose view model comes from Unity property injection and is stored as its
 * DataContext; reading ViewModel casts DataContext back, so a DataContext of another type throws.
 */
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Dialogs;
using Unity;

namespace ZenneBex.Executable.Views.Dialogs;

public sealed partial class AddDomainDialog : UserControl
{
	[Dependency]
	internal AddDomainDialogViewModel ViewModel
	{
		get
		{
			return (AddDomainDialogViewModel)base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public AddDomainDialog()
	{
		InitializeComponent();
	}
}
