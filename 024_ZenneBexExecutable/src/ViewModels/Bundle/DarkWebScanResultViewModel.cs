/*
 * Loads breach alerts for the subscriber's email when the page is shown and turns them into a list
 * of display rows. On navigation in, it first asks the API to query results for the subscription
 * email, then fetches the alerts and maps each one to a DarkWebResultViewModel. IsInitialized is
 * set only after both calls succeed. Any failure along the way is logged, shown as an error alert
 * and sends the user back. Leaving the page clears IsInitialized, and the back action goes to the
 * main view rather than the navigation history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Foundation.Annotations;
using NLog;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.Views;
using ZenneBex.Executable.Views.Dialogs.Info;
using Vpn.Client.Interface.Extensions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Api.IdentityGuard;

namespace ZenneBex.Executable.ViewModels.Bundle
{
  internal sealed class DarkWebScanResultViewModel : SelnerexViewModelBase
  {
    private static readonly ILogger Logger;
    private readonly IIdentityGuardApi _identityGuardApi;
    private bool _isInitialized;
    /// <summary>
    /// Filled on each navigation in; it stays null until the first fetch and is null when the
    /// alerts response or its content is null.
    /// </summary>
    private List<DarkWebResultViewModel> _results;

    public DarkWebScanResultViewModel(IIdentityGuardApi identityGuardApi)
      : base()
    {
      _identityGuardApi = Check.NotNull(identityGuardApi, "70651211-427b-4ec9-be39-365f01e19933");
    }

    public bool IsInitialized
    {
      get
      {
        return _isInitialized;
      }
      set
      {
        SetProperty(ref _isInitialized, value, "3f9fd979-1f20-4f45-8137-8a7e0a6c1301");
      }
    }

    public List<DarkWebResultViewModel> Results
    {
      get
      {
        return _results;
      }
      set
      {
        _results = value;
      }
    }

    /// <summary>
    /// Each read of this property builds a new command object.
    /// </summary>
    public ICommand PopupCommand
    {
      get
      {
        return new DelegateCommand<UIEventDescription>(OnPopup);
      }
    }

    private void OnPopup(UIEventDescription d)
    {
      TrackUIClickEvent(d);
      TrackUIViewEvent("8bc20ac0-27f5-443d-b278-302c9789f3fc");
      DialogService.Show<DarkWebScanDialog>(null, null);
    }

    public override async void OnNavigatedTo(NavigationContext navigationContext)
    {
      base.OnNavigatedTo(navigationContext);
      TrackUIViewEvent("a422117e-8d9b-43a9-a4ec-fc9df8062f1f");
      try
      {
        // Awaited before GetAlertsAsync, so alerts are requested only after the query for this
        // email has completed; its return value is not used.
        await _identityGuardApi.QueryResultAsync(SubscriptionService.SubscriptionInfo.Email);
        var alertsResponse = await _identityGuardApi.GetAlertsAsync();
        // Missing payload parts give null strings. DateTime.Parse throws on a null or unparsable
        // breach date, though, and that sends the whole load into the catch block.
        Results = alertsResponse?.Content?.Select(x => new DarkWebResultViewModel
        {
          Site = x.Payload?.Source?.Name,
          Email = x.Payload?.Information?.Masked?.Email,
          Password = x.Payload?.Information?.PasswordInfo?.PasswordLastChars,
          Date = DateTime.Parse(x.Payload?.Information?.BreachDate, System.Globalization.CultureInfo.InvariantCulture)
        }).ToList();
        // The Results setter only assigns its field, so the change notification is raised here,
        // before IsInitialized flips to true.
        RaisePropertyChanged("3f5439c0-d530-4c24-bb9b-e3130b9d0757");
        IsInitialized = true;
      }
      catch (Exception exception)
      {
        Logger.Error(exception, "DarkWebScanResultViewModel_Exception");
        AlertService.ShowError(Resources.DarkWebScanResultView_Error, "d97dd0f4-cadf-4aa9-bdad-ad5cdfeef7d1");
        NavigationService.GoBack("93bb657f-723d-4866-9972-ec7d307de75f");
      }
    }

    public override void OnNavigatedFrom(NavigationContext navigationContext)
    {
      base.OnNavigatedFrom(navigationContext);
      // Makes the next visit start uninitialized until its own fetch finishes.
      IsInitialized = false;
    }

    /// <summary>
    /// Always lands on the main view, whatever page came before.
    /// </summary>
    protected override void GoBack(UIEventDescription description)
    {
      TrackUIClickEvent(description);
      NavigationExtensions.NavigateTo<MainView>(NavigationService, "");
    }

    static DarkWebScanResultViewModel()
    {
      Logger = LogManager.GetCurrentClassLogger();
    }

    internal class DarkWebResultViewModel
    {
      private string _site;
      private DateTime _date;
      private string _email;
      private string _password;

      public string Site
      {
        get
        {
          return _site;
        }
        set
        {
          _site = value;
        }
      }

      public DateTime Date
      {
        get
        {
          return _date;
        }
        set
        {
          _date = value;
        }
      }

      public string Email
      {
        get
        {
          return _email;
        }
        set
        {
          _email = value;
        }
      }

      public string Password
      {
        get
        {
          return _password;
        }
        set
        {
          _password = value;
        }
      }
    }
  }
}
