/*
 * A rating dialog view whose Unity-injected view model is stored as DataContext, so its markup
 * binds against it; ViewModel is only a cast over DataContext and returns null before injection.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using ZenneBex.Executable.ViewModels.Dialogs;
using Unity;

namespace ZenneBex.Executable.Views.Dialogs;

[SuppressMessage("", "MA0051")]
public sealed partial class RatingDialog : UserControl
{
	[Dependency]
	internal RatingDialogViewModel ViewModel
	{
		get
		{
			return (RatingDialogViewModel)base.DataContext;
		}
		set
		{
			base.DataContext = value;
		}
	}

	public RatingDialog()
	{
		InitializeComponent();
	}
}
