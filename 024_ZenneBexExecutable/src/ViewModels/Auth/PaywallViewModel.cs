/*
 * Drives a paywall screen that opens monthly, annual and bundle purchase links in the browser and
 * can show a sign-out dialog. Initialize subscribes to the subscription service's product-change
 * event and works out bundle availability once. Each navigation to the view, and each product
 * change, re-picks MonthlyPlan and AnnualPlan from the service's current product list. Every
 * command records a click event before acting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Common;
using NLog;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Services;
using ZenneBex.Executable.Views.Dialogs;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Subscription;
using Unity;using System.Linq;
namespace ZenneBex.Executable.ViewModels.Auth{internal sealed class PaywallViewModel:SelnerexViewModelBase{private readonly IExternalLinkCatalog _linkCatalog;public PaywallViewModel(IExternalLinkCatalog linkCatalog){Check.NotNull(linkCatalog,nameof(linkCatalog));_linkCatalog=linkCatalog;}public ICommand SignOutCommand
        {
            get
            {
                return new DelegateCommand<UIEventDescription>(this.SignOut);
            }
        }
        public ICommand RenewAnnualCommand
        {
            get
            {
                return new DelegateCommand<UIEventDescription>(this.RenewAnnual);
            }
        }
        public ICommand RenewMonthlyCommand
        {
            get
            {
                return new DelegateCommand<UIEventDescription>(this.RenewMonthly);
            }
        }
        public ICommand RenewBundleCommand
        {
            get
            {
                return new DelegateCommand<UIEventDescription>(this.RenewBundle);
            }
        }private ProductInfo _monthlyPlan;public ProductInfo MonthlyPlan
        {
            get
            {
                return _monthlyPlan;
            }

            set
            {
                SetProperty<ProductInfo>(ref this._monthlyPlan,value,nameof(MonthlyPlan));
            }
        }private ProductInfo _annualPlan;public ProductInfo AnnualPlan
        {
            get
            {
                return _annualPlan;
            }

            set
            {
                SetProperty<ProductInfo>(ref this._annualPlan,value,nameof(AnnualPlan));
            }
        }private bool _isBundleAvailable;public bool IsBundleAvailable
        {
            get
            {
                return _isBundleAvailable;
            }

            set
            {
                SetProperty<bool>(ref this._isBundleAvailable,value,nameof(IsBundleAvailable));
            }
        }public override void Initialize()
        {
            base.Initialize();SubscriptionService.AvailableProductsChanged+=OnAvailableProductsChanged;
            // This is worked out only here, so a later change to BundleConfig is not picked up
            // unless Initialize runs again. A null config, or one with no applications, leaves the
            // bundle option unavailable.
            IsBundleAvailable=SubscriptionService.BundleConfig!=null&&SubscriptionService.BundleConfig.Applications.Any();
        }public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);TrackUIViewEvent(EncodedStrings.Get(13940));UpdatePlans();
        }private void SignOut(UIEventDescription d)
        {
            TrackUIClickEvent(d);DialogService.Show<SignOutDialog>();
        }
        private void RenewAnnual(UIEventDescription d)
        {
            // The annual and monthly renewal addresses come from the injected link catalog, which
            // the constructor requires to be non-null.
            TrackUIClickEvent(d);BrowserService.OpenUrl(_linkCatalog.RenewAnnualUri);
        }
        private void RenewMonthly(UIEventDescription d)
        {
            TrackUIClickEvent(d);BrowserService.OpenUrl(_linkCatalog.RenewMonthlyUri);
        }
        private void RenewBundle(UIEventDescription d)
        {
            // Unlike the other renewals, this address comes from EncodedStrings rather than the
            // link catalog. A value that is not a valid absolute URI would make the Uri
            // constructor throw here.
            TrackUIClickEvent(d);BrowserService.OpenUrl(new Uri(EncodedStrings.Get(13966)));
        }private void OnAvailableProductsChanged(object sender,ValueEventArgs<IReadOnlyCollection<ProductInfo>>e)
        {
            // The event's payload is ignored, and the plans are re-read from
            // SubscriptionService.AvailableProducts instead.
            UpdatePlans();
        } private void UpdatePlans()
        {
            // Each plan is the first non-trial product with the matching duration, or null when
            // none matches. For example, the list [1-month trial, 1-month, 12-month] gives
            // MonthlyPlan the second entry and AnnualPlan the third.
            MonthlyPlan=SubscriptionService.AvailableProducts.FirstOrDefault(x=>x.DurationMonths==1&&!x.IsOptionTrial);AnnualPlan=SubscriptionService.AvailableProducts.FirstOrDefault(x=>x.DurationMonths==12&&!x.IsOptionTrial);
        }
    }
}
