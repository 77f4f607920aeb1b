/*
 * Drives a page that lets the user get and activate a separate service. One command opens an
 * external download page and marks Installed; another calls the API's activation and marks
 * Activated. Each time the page is shown, Activated is re-read from the API's availability and
 * redeemed flags, and Installed is reset to false. Activation failures are logged and shown as an
 * error, and then the page goes back to the main view.
 */
using System;
using System.Windows.Input;
using Foundation.Annotations;
using NLog;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Properties;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Api.PassWatch;

namespace ZenneBex.Executable.ViewModels.Bundle
{
  internal class GetPassWatchViewModel : SelnerexViewModelBase
  {
    private static readonly ILogger Logger;
    private readonly IPassWatchApi _passWatchApi;
    private bool _installed;
    private bool _activated;

    public GetPassWatchViewModel(IPassWatchApi passWatchApi)
      : base()
    {
      _passWatchApi = Check.NotNull(passWatchApi, "d51a702a-cdf0-4bd7-b1b5-1ae21623ad14");
    }

    /// <summary>
    /// Read straight from settings on each access; no change notification is raised for it.
    /// </summary>
    public string Email
    {
      get
      {
        return SettingsService.UserEmailAddress.Value;
      }
    }

    public bool Installed
    {
      get
      {
        return _installed;
      }
      set
      {
        SetProperty(ref _installed, value, "c8c41e29-ec8a-4659-bfa8-0a3f40735018");
      }
    }

    public bool Activated
    {
      get
      {
        return _activated;
      }
      set
      {
        SetProperty(ref _activated, value, "46a0b7be-b0d8-4c4f-b45c-b475e7fa559b");
      }
    }

    public ICommand GetCommand
    {
      get
      {
        return new DelegateCommand<UIEventDescription>(OnGet);
      }
    }

    public ICommand ActivateCommand
    {
      get
      {
        return new DelegateCommand<UIEventDescription>(OnActivate);
      }
    }

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
      base.OnNavigatedTo(navigationContext);
      // True only when the API reports the service as both available and redeemed.
      Activated = _passWatchApi.IsAvailable && _passWatchApi.IsRedeemed;
      Installed = false;
    }

    protected override void GoBack(UIEventDescription description)
    {
      TrackUIClickEvent(description);
      Vpn.Client.Interface.Extensions.NavigationExtensions.NavigateTo<ZenneBex.Executable.Views.MainView>(NavigationService, "");
    }

    private void OnGet(UIEventDescription d)
    {
      TrackUIClickEvent(d);
      // Set before the browser opens, so the flag records the click, not a finished install.
      Installed = true;
      BrowserService.OpenUrl(new Uri("https://getpasswatch.com"));
    }

    private async void OnActivate(UIEventDescription d)
    {
      TrackUIClickEvent(d);
      try
      {
        await _passWatchApi.Activate();
        // Reached only if Activate completes without throwing.
        Activated = true;
      }
      catch (Exception exception)
      {
        Logger.Error(exception, "GetPassWatchViewModel_Exception");
        AlertService.ShowError(Resources.GetPassWatchView_Error, "d2fee72c-396b-48be-88bc-c5dcb7eb6831");
        // Passes an empty event description, so the tracked click carries no details.
        GoBack(new UIEventDescription());
      }
    }

    static GetPassWatchViewModel()
    {
      Logger = LogManager.GetCurrentClassLogger();
    }
  }
}
