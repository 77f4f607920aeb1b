// Stands in for Prism (Prism.Mvvm.ViewModelLocationProvider), which the package registry does not serve.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Prism.Mvvm
{
    /// <summary>
    /// Finds the view model of a view: a factory registered for the view type first, then a view
    /// model type registered for it, then the naming convention (Views.XView gives
    /// ViewModels.XViewModel, Views.X gives ViewModels.XViewModel, in the view's assembly).
    /// </summary>
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Func<object>> Factories = new Dictionary<string, Func<object>>();
        private static readonly Dictionary<string, Type> TypeFactories = new Dictionary<string, Type>();

        private static Func<object, Type, object> _defaultViewModelFactory = (view, type) => Activator.CreateInstance(type);

        /// <summary>
        /// Prism makes SetDefaultViewModelFactory public, with a Func&lt;Type, object&gt; overload
        /// too; here it is internal, so only code of this assembly, such as
        /// PrismApplicationBase.ConfigureViewModelLocator, can set it.
        /// </summary>
        internal static void SetDefaultViewModelFactory(Func<object, Type, object> viewModelFactory)
        {
            _defaultViewModelFactory = viewModelFactory;
        }

        public static void Register<T>(Func<object> factory)
        {
            lock (Factories)
            {
                Factories[typeof(T).ToString()] = factory;
            }
        }

        public static void Register<TView, TViewModel>()
        {
            lock (TypeFactories)
            {
                TypeFactories[typeof(TView).ToString()] = typeof(TViewModel);
            }
        }

        internal static void AutoWireViewModelChanged(object view, Action<object, object> setDataContextCallback)
        {
            var key = view.GetType().ToString();
            Func<object> factory;
            lock (Factories)
            {
                Factories.TryGetValue(key, out factory);
            }

            object viewModel;
            if (factory != null)
            {
                viewModel = factory();
            }
            else
            {
                Type viewModelType;
                lock (TypeFactories)
                {
                    TypeFactories.TryGetValue(key, out viewModelType);
                }

                viewModelType ??= ConventionViewModelType(view.GetType());
                if (viewModelType == null)
                {
                    return;
                }

                viewModel = _defaultViewModelFactory(view, viewModelType);
            }

            setDataContextCallback(view, viewModel);
        }

        /// <summary>
        /// Prism lets SetDefaultViewTypeToViewModelTypeResolver replace this naming convention; in
        /// this stub it cannot be replaced.
        /// </summary>
        private static Type ConventionViewModelType(Type viewType)
        {
            var viewName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            var suffix = viewName.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            var viewModelName = string.Format(CultureInfo.InvariantCulture, "{0}{1}, {2}", viewName, suffix, viewType.Assembly.FullName);
            return Type.GetType(viewModelName);
        }
    }
}
