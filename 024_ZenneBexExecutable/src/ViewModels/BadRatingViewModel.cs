/*
 * Drives one page of a nested "bad connection rating" survey and reports the answers. When the
 * page opens, it reads the rating, question and survey id from navigation. If no question is
 * passed, it loads the survey configuration and builds the root question, with SubmitAndGoBack as
 * its choice callback. Picking a choice that has children opens another BadRatingView for that
 * choice, so each level of the tree is its own navigation. Picking a leaf, pressing Submit or
 * backing out of the root sends a single "ClientSurveyCompleted" event. That event carries the
 * chosen path and details of the last connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Common.Extensions;
using Foundation.Common.Serialization;
using Foundation.ServiceDiscovery.Configuration.Survey;
using Foundation.Tracking;
using Prism.Commands;
using Prism.Regions;
using ZenneBex.Executable.Views;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Extensions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Survey;
namespace ZenneBex.Executable.ViewModels
{
    internal sealed class BadRatingViewModel : ClientViewModelBase
    {
        /// <summary>
        /// Holds the same text as the "Rating" navigation key used in OnNavigatedTo and
        /// SubmitAndGoBack.
        /// </summary>
        public const string RatingKey = "Rating";

        private readonly ISurveyService _surveyService;

        private readonly IEventTracker _eventTracker;

        private readonly IConnectionStateInfo _connectionStateInfo;

        private int _rating;

        private bool _isBusy;

        private bool _isSubmitEnabled;

        private string _lastQuestionText;

        private bool _isLastTextQuestion;

        private string _childrenTitle;

        private string _surveyId;

        /// <summary>
        /// Holds the question whose children this page offers as choices. It is null until
        /// OnNavigatedTo receives one or builds one from the survey configuration.
        /// </summary>
        private BadRatingQuestionModel _question;

        public int Rating
        {
            get
            {
                return _rating;
            }
            set
            {
                SetProperty(ref _rating, value, "Rating");
            }
        }

        public bool IsSubmitEnabled
        {
            get
            {
                return _isSubmitEnabled;
            }
            set
            {
                SetProperty(ref _isSubmitEnabled, value, "IsSubmitEnabled");
            }
        }

        public string SurveyId
        {
            get
            {
                return _surveyId;
            }
            set
            {
                SetProperty(ref _surveyId, value, "SurveyId");
            }
        }

        public BadRatingQuestionModel? Question
        {
            get
            {
                return _question;
            }
            set
            {
                SetProperty(ref _question, value, "Question");
            }
        }

        public string? LastQuestionText
        {
            get
            {
                return _lastQuestionText;
            }
            set
            {
                SetProperty(ref _lastQuestionText, value, "LastQuestionText");
            }
        }

        public bool IsLastTextQuestion
        {
            get
            {
                return _isLastTextQuestion;
            }
            set
            {
                SetProperty(ref _isLastTextQuestion, value, "IsLastTextQuestion");
                // Placement is computed from IsLastTextQuestion, so bound views must be told it
                // changed whenever this flag is set.
                RaisePropertyChanged("Placement");
            }
        }

        public string ChildrenTitle
        {
            get
            {
                return _childrenTitle;
            }
            set
            {
                SetProperty(ref _childrenTitle, value, "ChildrenTitle");
            }
        }

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                SetProperty(ref _isBusy, value, "IsBusy");
            }
        }

        /// <summary>
        /// Picks between two fixed placement strings, depending on whether this page ends in a
        /// free-text question. It is used for the view, click and submit tracking events.
        /// </summary>
        public string Placement
        {
            get
            {
                if (!IsLastTextQuestion)
                {
                    return "6:All";
                }
                return "7:All";
            }
        }

        public ICommand SubmitCommand => new DelegateCommand(DoSubmit);

        public BadRatingViewModel(ISurveyService surveyService, IEventTracker eventTracker, IConnectionStateInfo connectionStateInfo)
        {
            Check.NotNull(surveyService, "surveyService");
            Check.NotNull(eventTracker, "eventTracker");
            Check.NotNull(connectionStateInfo, "connectionStateInfo");
            _surveyService = surveyService;
            _eventTracker = eventTracker;
            _connectionStateInfo = connectionStateInfo;
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Check.NotNull(navigationContext, "navigationContext");
            // Every page state is reset here. Prism may reuse this view model, so nothing must
            // carry over from an earlier survey page.
            Rating = navigationContext.Parameters.GetOrDefault<int>("Rating");
            Question = navigationContext.Parameters.GetOrDefault<BadRatingQuestionModel>("Question");
            SurveyId = navigationContext.Parameters.GetOrDefault<string>("SurveyId");
            IsSubmitEnabled = false;
            LastQuestionText = null;
            IsLastTextQuestion = false;
            ChildrenTitle = null;
            // The rest runs on a thread-pool thread so that fetching the survey does not block
            // navigation. Property changes raised from here come from that thread.
            Task.Run(async delegate
            {
                // A null question means this is the first level of the survey. Deeper levels get
                // their question from SubmitAndGoBack, so they skip the fetch.
                if (Question == null)
                {
                    try
                    {
                        IsBusy = true;
                        SurveyConfig resultAsync = await _surveyService.GetSurveyAsync().ConfigureAwait(continueOnCapturedContext: false);
                        // An Empty connection rating means there is no survey. In that case
                        // Question stays null, and the view event below is tracked without a group
                        // id.
                        if (!resultAsync.ConnectionRating.Equals(ConnectionRating.Empty))
                        {
                            Question = new BadRatingQuestionModel(resultAsync.ConnectionRating.Question, null, SubmitAndGoBack);
                            SurveyId = resultAsync.ConnectionRating.Id;
                        }
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                }
                // The page counts as a free-text page if any child has the TextBox type. Submit is
                // enabled only then, because choice pages submit through SubmitAndGoBack instead.
                IsLastTextQuestion = Question?.Children?.FirstOrDefault((BadRatingQuestionModel x) => x.Type == QuestionType.TextBox) != null;
                IsSubmitEnabled = IsLastTextQuestion;
                if (IsLastTextQuestion)
                {
                    // The title comes from the first child, which need not be the TextBox child
                    // found above. If it is empty, the survey id is used instead.
                    ChildrenTitle = Question?.Children?.FirstOrDefault()?.Title;
                }
                if (string.IsNullOrEmpty(ChildrenTitle))
                {
                    ChildrenTitle = SurveyId;
                }
                DynamicBag parameters = new DynamicBag
                {
                    {
                        "SurveyId",
                        SurveyId
                    },
                    {
                        "SelectedGroupId",
                        Question?.Code
                    }
                };
                TrackUIViewEvent(Placement, parameters);
            });
        }

        protected override void GoBack(UIEventDescription description)
        {
            // Backing out of the root page ends the survey, so an event with no choices is sent
            // first. Backing out of a deeper page only returns to its parent page.
            if (Question?.Parent == null)
            {
                SubmitSurveyResponse(null, isLastTextQuestion: false);
            }
            base.GoBack(description);
        }

        /// <summary>
        /// Shows a thank-you alert after navigating to MainView. Callers then send the survey
        /// event.
        /// </summary>
        private void GoBackToMainView()
        {
            base.NavigationService.NavigateTo<MainView>();
            base.AlertService.ShowSuccess(LocalizedResources.ConnectionRating_ThankYou, "Survey");
        }

        /// <summary>
        /// Runs when a choice is picked. It expects the chosen question to have a parent, because
        /// that parent's code is tracked as the group id.
        /// </summary>
        private void SubmitAndGoBack(BadRatingQuestionModel question)
        {
            DynamicBag parameters = new DynamicBag();
            parameters.Add("SurveyId", SurveyId);
            parameters.Add("SelectedGroupId", question.Parent.Code);
            parameters.Add("SelectedIndex", question.Index);
            parameters.Add("SelectedId", question.Code);
            UIEventDescription description = new UIEventDescription
            {
                Action = "Choice",
                Placement = Placement,
                Notes = ObjectFormatter.FormatToJson(parameters)
            };
            TrackUIClickEvent(description);
            // A leaf choice completes the survey. Any other choice opens a new BadRatingView with
            // the same rating and survey id, and the chosen question becomes that page's Question.
            if (question.Children.IsNullOrEmpty())
            {
                GoBackToMainView();
                SubmitSurveyResponse(question);
                return;
            }
            NavigationParameters navigationParameters = new NavigationParameters
            {
                { "Rating", Rating },
                { "Question", question },
                { "SurveyId", SurveyId }
            };
            NavigateTo<BadRatingView>(navigationParameters);
        }

        /// <summary>
        /// Runs only when a page with a text question enables Submit. It reports the path down to
        /// the current question, plus a "lastText" marker from SubmitSurveyResponse.
        /// </summary>
        private void DoSubmit()
        {
            TrackUIClickEvent(new UIEventDescription
            {
                Action = "Submit",
                Placement = Placement
            });
            GoBackToMainView();
            SubmitSurveyResponse(Question);
        }

        private void SubmitSurveyResponse(BadRatingQuestionModel? question)
        {
            // Builds the choice path to the question from GetChoices. The marker tells the
            // receiver that a free-text answer was expected.
            List<string> list = GetChoices(question);
            if (IsLastTextQuestion)
            {
                list.Add("lastText");
            }
            SubmitSurveyResponse(list, isLastTextQuestion: true);
        }

        private void SubmitSurveyResponse(IEnumerable<string>? choices, bool isLastTextQuestion)
        {
            Dictionary<string, object> context = new Dictionary<string, object>
            {
                { "SurveyId", SurveyId },
                { "Rating", Rating },
                { "IsLastTextQuestion", isLastTextQuestion }
            };
            // Context is placed in the event before Choices, the connection fields and
            // LastQuestionText are added. Because it is the same dictionary instance, those later
            // additions still appear in the tracked event.
            Dictionary<string, object> eventProperties = new Dictionary<string, object>
            {
                { "Placement", "2:All" },
                { "Context", context }
            };
            if (choices != null)
            {
                context["Choices"] = choices.ToArray();
            }
            // Connection details are added only when there was a last connection. Otherwise the
            // event carries only the survey id, rating and flag.
            if (_connectionStateInfo.LastConnectionInfo != null)
            {
                context["ConnectionAttemptId"] = _connectionStateInfo.LastConnectionInfo.LastConnectionAttemptId;
                context["Address"] = _connectionStateInfo.LastConnectionInfo.LastConnectionLocationAddress;
                eventProperties["Server"] = _connectionStateInfo.LastConnectionInfo.LastConnectionServerName;
                eventProperties["Mode"] = _connectionStateInfo.LastConnectionInfo.LastConnectionBackendMode;
                eventProperties["Location"] = _connectionStateInfo.LastConnectionInfo.LastConnectionLocation.Code;
                eventProperties["Protocol"] = _connectionStateInfo.LastConnectionInfo.LastConnectionProtocol;
            }
            if (!string.IsNullOrEmpty(LastQuestionText))
            {
                context.Add("LastQuestionText", LastQuestionText);
            }
            _eventTracker.Track("ClientSurveyCompleted", eventProperties);
        }

        /// <summary>
        /// Expects a non-null question. It climbs Parent links, collecting codes, and stops at the
        /// root, whose code is left out. For a tree Root→A→B, calling with B adds B, then A, stops
        /// at Root, and reverses the list to [A, B]. Calling with the root returns an empty list.
        /// </summary>
        internal static List<string> GetChoices(BadRatingQuestionModel? question)
        {
            List<string> list = new List<string>();
            BadRatingQuestionModel badRatingQuestionModel = question;
            while (badRatingQuestionModel.Parent != null)
            {
                list.Add(badRatingQuestionModel.Code);
                badRatingQuestionModel = badRatingQuestionModel.Parent;
            }
            list.Reverse();
            return list;
        }
    }
}
