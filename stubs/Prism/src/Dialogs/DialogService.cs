// Stands in for Prism (Prism.Services.Dialogs), which the package registry does not serve.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Prism.Common;
using Prism.Ioc;
using Prism.Mvvm;

namespace Prism.Services.Dialogs
{
    public enum ButtonResult
    {
        Abort = 3,
        Cancel = 2,
        Ignore = 5,
        No = 7,
        None = 0,
        OK = 1,
        Retry = 4,
        Yes = 6
    }

    public interface IDialogParameters
    {
        bool ContainsKey(string key);

        T GetValue<T>(string key);
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
    }

    public interface IDialogResult
    {
        IDialogParameters Parameters { get; }

        ButtonResult Result { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult()
        {
        }

        public DialogResult(ButtonResult result)
        {
            Result = result;
        }

        public DialogResult(ButtonResult result, IDialogParameters parameters)
        {
            Result = result;
            Parameters = parameters;
        }

        public IDialogParameters Parameters { get; private set; } = new DialogParameters();

        public ButtonResult Result { get; private set; } = ButtonResult.None;
    }

    /// <summary>
    /// Implemented by the view model of a dialog view.
    /// </summary>
    public interface IDialogAware
    {
        string Title { get; }

        event Action<IDialogResult> RequestClose;

        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }

    public interface IDialogService
    {
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    /// <summary>
    /// Shows the view registered under a dialog name (RegisterDialog) modally in a window whose
    /// title is the view model's Title. The view model closes it through RequestClose; the
    /// callback gets its result, or ButtonResult.None when the window was closed otherwise.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly IContainerProvider _container;

        public DialogService(IContainerProvider container)
        {
            _container = container;
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            parameters ??= new DialogParameters();

            var content = _container.Resolve(typeof(object), name) as FrameworkElement
                ?? throw new InvalidOperationException("The content of the dialog " + name + " must be a FrameworkElement.");
            ViewModelLocator.AutowireIfUnset(content);
            var viewModel = content.DataContext as IDialogAware
                ?? throw new InvalidOperationException("The view model of the dialog " + name + " must implement IDialogAware.");

            var window = new Window
            {
                Content = content,
                DataContext = viewModel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            window.SetBinding(Window.TitleProperty, new Binding(nameof(IDialogAware.Title)));

            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsLoaded)
            {
                window.Owner = owner;
            }
            else
            {
                window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            IDialogResult result = null;
            Action<IDialogResult> requestClose = r =>
            {
                result = r;
                window.Close();
            };

            window.Closing += (_, e) =>
            {
                if (!viewModel.CanCloseDialog())
                {
                    e.Cancel = true;
                    // Prism cancels here but keeps a result already given through RequestClose,
                    // while this stub clears it. So when CanCloseDialog refuses and the window is
                    // later closed another way, the callback gets ButtonResult.None instead of
                    // that earlier result.
                    result = null;
                }
            };
            window.Closed += (_, _) =>
            {
                viewModel.RequestClose -= requestClose;
                viewModel.OnDialogClosed();
                window.Content = null;
                window.DataContext = null;
                callback?.Invoke(result ?? new DialogResult());
            };

            viewModel.RequestClose += requestClose;
            viewModel.OnDialogOpened(parameters);
            window.ShowDialog();
        }
    }
}
