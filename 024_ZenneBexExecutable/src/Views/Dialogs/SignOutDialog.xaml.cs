/*
 * A sign-out dialog view that keeps its Unity-injected view model in DataContext, where its
 * bindings find it; ViewModel casts it back.
 */
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Dialogs;
using Unity;

namespace ZenneBex.Executable.Views.Dialogs;

public sealed partial class SignOutDialog : UserControl
{
	[Dependency]
	internal SignOutDialogViewModel ViewModel
	{
		get
		{
			return (SignOutDialogViewModel)base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public SignOutDialog()
	{
		InitializeComponent();
	}
}
