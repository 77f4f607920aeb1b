/*
 * Presents the update wall held by the update wall service. On arrival it copies the wall's
 * content (texts, image, actions) and its blocker flag into bindable properties. A blocking wall
 * keeps the user on this screen by refusing navigation away, except to BackView or after the
 * service cancels the wall. Leaving goes to sign-in if the device is not linked, and to the main
 * view otherwise. The cancel event is subscribed when the object is built, and Dispose removes
 * that subscription.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Common.Rpc.Promotions;
using Foundation.Common.Rpc.Update;
using Foundation.Sdk.Presentation.Markdown;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Views;
using ZenneBex.Executable.Views.Auth;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.UpdateWall;

namespace ZenneBex.Executable.ViewModels
{
    internal sealed class UpdateWallViewModel : SelnerexViewModelBase, IDisposable
    {
        private readonly IUpdateWallService _updateWallService;

        /// <summary>
        /// Set only when the service cancels the wall. Once true, ShouldContinueNavigation allows
        /// leaving even a blocking wall.
        /// </summary>
        private bool _back;

        private IEnumerable<PromotionAction> _actions;

        private string _title;

        private string _subtitle;

        private string _description;

        private string _footer;

        private byte[] _image;

        private bool _isBlocker;

        private readonly ICommand _actionCommand;

        private readonly IHyperlinkHandler _hyperLinkHandler;

        public UpdateWallViewModel(IUpdateWallService updateWallService, IHyperlinkHandler hyperlinkHandler)
        {
            _updateWallService = Check.NotNull(updateWallService, "updateWallService");
            _hyperLinkHandler = Check.NotNull(hyperlinkHandler, "hyperlinkHandler");
            // Subscribed for the whole object lifetime, not per navigation, so a cancel is heard
            // until Dispose runs.
            _updateWallService.UpdateWallCanceled += OnUpdateWallCanceled;
            // Each action button passes its PromotionAction, whose BrowseToUrl is handed to the
            // hyperlink handler.
            _actionCommand = new DelegateCommand<PromotionAction>(d => HyperlinkHandler.Handle(d.BrowseToUrl));
        }

        public ICommand ActionCommand => _actionCommand;

        public IHyperlinkHandler HyperlinkHandler => _hyperLinkHandler;

        public IEnumerable<PromotionAction> Actions
        {
            get => _actions;
            private set => SetProperty(ref _actions, value, "Actions");
        }

        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value, "Title");
        }

        public string Subtitle
        {
            get => _subtitle;
            private set => SetProperty(ref _subtitle, value, "Subtitle");
        }

        public string Description
        {
            get => _description;
            private set => SetProperty(ref _description, value, "Description");
        }

        public string Footer
        {
            get => _footer;
            private set => SetProperty(ref _footer, value, "Footer");
        }

        public byte[] Image
        {
            get => _image;
            private set => SetProperty(ref _image, value, "Image");
        }

        public bool IsBlocker
        {
            get => _isBlocker;
            private set => SetProperty(ref _isBlocker, value, "IsBlocker");
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Check.NotNull(navigationContext, "navigationContext");

            // The wall and its Content are read without null checks, so the service must hold both
            // before this screen is shown.
            UpdateWall updateWall = _updateWallService.UpdateWall;
            Actions = updateWall.Content.Actions;
            Title = updateWall.Content.Title;
            Subtitle = updateWall.Content.Subtitle;
            Description = updateWall.Content.Description;
            Footer = updateWall.Content.Footer;
            Image = updateWall.Content.Image;
            IsBlocker = updateWall.IsBlocker;

            TrackUIViewEvent("UpdateWall_Blocker", string.Empty);
        }

        protected override void GoBack(UIEventDescription description)
        {
            TrackUIClickEvent(description);

            Back();
        }

        public override bool ShouldContinueNavigation(NavigationContext navigationContext)
        {
            // Example: a blocking wall that has not been cancelled allows only the BackView
            // target, while a non-blocking wall allows any target.
            return navigationContext.Uri.OriginalString == "BackView" || !IsBlocker || _back;
        }

        private void OnUpdateWallCanceled(object sender, EventArgs e)
        {
            // The flag is set before Back(), so the navigation it starts is allowed even when the
            // wall is blocking.
            _back = true;
            Back();
        }

        private void Back()
        {
            // Every linking status other than NotLinked leads to the main view.
            switch (SettingsService.LinkingStatus.Value)
            {
                case DeviceLinkingStatus.NotLinked:
                    NavigateTo<SignInView>();
                    break;
                default:
                    NavigateTo<MainView>();
                    break;
            }
        }

        public void Dispose()
        {
            _updateWallService.UpdateWallCanceled -= OnUpdateWallCanceled;
        }
    }
}
