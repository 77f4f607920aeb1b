/*
 * A dialog view whose ViewModel property is a typed window onto DataContext, set by Unity after
 * construction; reading it throws InvalidCastException if DataContext holds any other type.
 */
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Dialogs;
using Unity;

namespace ZenneBex.Executable.Views.Dialogs;

public sealed partial class DeleteDomainDialog : UserControl
{
	[Dependency]
	internal DeleteDomainDialogViewModel ViewModel
	{
		get
		{
			return (DeleteDomainDialogViewModel)base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public DeleteDomainDialog()
	{
		InitializeComponent();
	}
}
