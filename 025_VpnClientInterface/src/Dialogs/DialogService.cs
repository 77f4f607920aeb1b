/*
 * Presents a dialog in the dialog region and stores an optional callback, which DismissDialog runs
 * after clearing the region. Each Show replaces the stored callback, so only the callback from the
 * latest Show survives.
 */
using System;
using System.Windows.Controls;
using Foundation.Annotations;
using JetBrains.Annotations;
using NotNullAttribute = Foundation.Annotations.NotNullAttribute;
using Prism.Regions;
using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Services.Dialogs;
using Region = Vpn.Client.Core.Domain.Navigation.Region;

namespace Vpn.Client.Interface.Dialogs
{
    internal sealed class DialogService
        : IDialogService
    {
        private readonly IRegionService _regionService;

        /// <summary>
        /// Set by Show and used once by DismissDialog; it is null when no callback is pending.
        /// </summary>
        private Action _onCloseDialog;

        public DialogService([NotNull] IRegionService regionService)
        {
            _regionService = Check.NotNull(regionService, nameof(regionService));
        }

        private IRegionService RegionService => _regionService;

        public void Show<T>(NavigationParameters parameters = null, Action onCloseDialog = null)
            where T : UserControl
        {
            // The view is found by the type's simple name; for example, a UserControl named
            // LoginView is presented as "LoginView".
            RegionService.PresentContent(
                Region.Dialog,
                typeof(T).Name,
                parameters);
            // The callback is stored after presenting; passing null discards a callback left by an
            // earlier Show.
            _onCloseDialog = onCloseDialog;
        }

        public void DismissDialog()
        {
            // The region is cleared before the callback runs, so the callback sees that the dialog
            // is already gone.
            RegionService.Clear(Region.Dialog);

            if (_onCloseDialog != null)
            {
                var onCloseDialog = _onCloseDialog;
                // Reset before the call so a repeated dismiss does not run the callback twice.
                _onCloseDialog = null;
                onCloseDialog();
            }
        }
    }
}
