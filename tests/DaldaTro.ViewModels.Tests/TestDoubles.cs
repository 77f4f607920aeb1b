using System;
using System.Collections.Generic;
using System.Threading;
using DaldaTro.Interfaces.Common;
using DaldaTro.Models.Common;

/// <summary>
/// The program's CommonPopupDialogFactory (003) shows WPF windows and toasts through the WPF
/// dispatcher, which Mono lacks; the tests read what the view models hand to it instead.
/// </summary>
class RecordingPopupFactory : ICommonPopupDialogFactory
{
    public readonly List<(string Header, string Message, NotificationIcon Icon)> Toasts = new List<(string, string, NotificationIcon)>();
    public bool ConfirmationAnswer = true;

    public CommonPopupDialogMessage ShowSearchDialog(CommonPopupDialogMessage message) => message;
    public void ShowToastMessage(string header, string message, NotificationIcon icon) { lock (Toasts) Toasts.Add((header, message, icon)); }
    public void ShowModalMessage(string header, string message, NotificationIcon icon) => ShowToastMessage(header, message, icon);
    public string SelectFileDialog() => string.Empty;
    public string SelectFolderDialog() => string.Empty;
    public List<string> OpenMultipleFileDialog() => new List<string>();
    public string SelectFileNameDialog() => string.Empty;
    public bool ShowConfirmationPopup(string header, string message, string noText, string yesText, int dialogWidth = 440, int dialogHeight = 200) => ConfirmationAnswer;
}

/// <summary>
/// The program's resource manager reads DaldaTro.exe's resources; here a key stands for its text.
/// </summary>
class KeyResourceManager : IDaldaTroResourceManager
{
    public string GetResourceValue(string resourceKey) => resourceKey;
}

static class Wait
{
    /// <summary>Polls until the condition holds (the commands under test are async void).</summary>
    public static bool Until(Func<bool> condition, int milliseconds = 15000)
    {
        var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
        while (DateTime.UtcNow < end)
        {
            if (condition()) return true;
            Thread.Sleep(50);
        }
        return condition();
    }
}

/// <summary>
/// The program's region manager (Prism) fills WPF content controls; the tests read the
/// navigation requests instead.
/// </summary>
class RecordingRegionManager : Prism.Regions.IRegionManager
{
    public readonly List<(string Region, string Source, Prism.Regions.NavigationParameters Parameters)> Requests = new List<(string, string, Prism.Regions.NavigationParameters)>();

    public Prism.Regions.IRegionCollection Regions => null;
    public void RequestNavigate(string regionName, string source) => Requests.Add((regionName, source, null));
    public void RequestNavigate(string regionName, string source, Prism.Regions.NavigationParameters navigationParameters) => Requests.Add((regionName, source, navigationParameters));
    public void RequestNavigate(string regionName, string source, Action<Prism.Regions.NavigationResult> navigationCallback) => Requests.Add((regionName, source, null));
    public void RequestNavigate(string regionName, string source, Action<Prism.Regions.NavigationResult> navigationCallback, Prism.Regions.NavigationParameters navigationParameters) => Requests.Add((regionName, source, navigationParameters));
}
