/*
 * Backs an intro page that shows a fixed set of five facts and offers one command to move on to
 * the page for getting the service. The constructor fills the fact list from localized resources
 * once. The list has no setter, so the same instance stays bound for the life of the view model.
 * Navigating in records a view event; the get command records the click and then navigates to
 * GetPassWatchView.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Foundation.Annotations;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.Views.Bundle;
using Vpn.Client.Interface.Tracking;
namespace ZenneBex.Executable.ViewModels.Bundle
{
  internal sealed class PassWatchIntroViewModel : SelnerexViewModelBase
  {
    /// <summary>
    /// Assigned only in the constructor; the reference is fixed, but callers of Facts can still
    /// change the list's contents.
    /// </summary>
    private readonly List<MediaFactsViewModel> _facts;

    public ICommand GetCommand
    {
      get
      {
        return new DelegateCommand<UIEventDescription>(OnGet);
      }
    }

    public List<MediaFactsViewModel> Facts
    {
      get
      {
        return _facts;
      }
    }

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
      base.OnNavigatedTo(navigationContext);
      TrackUIViewEvent("6458aa61-b6f9-4d3d-9879-b3408d7dfb9a");
    }

    private void OnGet(UIEventDescription d)
    {
      TrackUIClickEvent(d);
      // Uses the base NavigateTo with an empty argument, unlike the back actions of the sibling
      // pages, which go through NavigationExtensions.
      NavigateTo<GetPassWatchView>("");
    }

    public PassWatchIntroViewModel()
      : base()
    {
      // The order here is the display order: fact 1 through fact 5, each taking its title,
      // description and source from the matching resource entries.
      _facts = new List<MediaFactsViewModel>
      {
        new MediaFactsViewModel
        {
          Title = Resources.PassWatchIntroView_Fact1_Title,
          Description = Resources.PassWatchIntroView_Fact1_Description,
          Source = Resources.PassWatchIntroView_Fact1_Source
        },
        new MediaFactsViewModel
        {
          Title = Resources.PassWatchIntroView_Fact2_Title,
          Description = Resources.PassWatchIntroView_Fact2_Description,
          Source = Resources.PassWatchIntroView_Fact2_Source
        },
        new MediaFactsViewModel
        {
          Title = Resources.PassWatchIntroView_Fact3_Title,
          Description = Resources.PassWatchIntroView_Fact3_Description,
          Source = Resources.PassWatchIntroView_Fact3_Source
        },
        new MediaFactsViewModel
        {
          Title = Resources.PassWatchIntroView_Fact4_Title,
          Description = Resources.PassWatchIntroView_Fact4_Description,
          Source = Resources.PassWatchIntroView_Fact4_Source
        },
        new MediaFactsViewModel
        {
          Title = Resources.PassWatchIntroView_Fact5_Title,
          Description = Resources.PassWatchIntroView_Fact5_Description,
          Source = Resources.PassWatchIntroView_Fact5_Source
        }
      };
    }

    /// <summary>
    /// Plain data holder with no change notification, so values set after binding are not pushed to
    /// the view.
    /// </summary>
    internal class MediaFactsViewModel
    {
      private string _title;
      private string _description;
      private string _source;

      public string Title
      {
        get
        {
          return _title;
        }
        set
        {
          _title = value;
        }
      }

      public string Description
      {
        get
        {
          return _description;
        }
        set
        {
          _description = value;
        }
      }

      public string Source
      {
        get
        {
          return _source;
        }
        set
        {
          _source = value;
        }
      }
    }
  }
}
