/*
 * An info dialog view that takes the general DialogViewModel through Unity property injection and
 * stores it as DataContext; ViewModel reads it back by cast.
 */
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Dialogs;
using Unity;

namespace ZenneBex.Executable.Views.Dialogs.Info;

public sealed partial class DarkWebScanDialog : UserControl
{
	[Dependency]
	internal DialogViewModel ViewModel
	{
		get
		{
			return (DialogViewModel)base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public DarkWebScanDialog()
	{
		InitializeComponent();
	}
}
