using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Prism.Regions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Survey;
using Xunit;
using ZenneBex.Executable.ViewModels;

namespace ZenneBex.Executable.Tests
{
    /// <summary>
    /// The survey after a bad rating, at its root level: the survey comes from the discovery file
    /// through the services as the program registers them. Picking an answer and the rating
    /// dialog's stars go on to WPF views (MainView, BadRatingView), which do not load under Mono;
    /// leaving the first question still sends the survey.
    /// </summary>
    public sealed class RatingTests
    {
        [Fact]
        public void LeavingTheFirstQuestionOfTheDiscoveredSurveySendsItWithoutChoices()
        {
            var tracker = new RecordingEventTracker();
            var survey = new BadRatingViewModel(new ClientServices().Resolve<ISurveyService>(), tracker, new FixedConnectionStateInfo())
            {
                EventTracker = new RecordingMetaEventTracker(),
                NavigationService = new RecordingNavigationService()
            };

            survey.OnNavigatedTo(new NavigationContext(null, new Uri("BadRatingView", UriKind.Relative), new NavigationParameters { { "Notes", "Rating" }, { "Rating", 2 } }));
            Assert.True(SpinWait.SpinUntil(() => survey.Question != null && !survey.IsBusy, TimeSpan.FromSeconds(5)));
            Assert.Equal("connection-rating-1", survey.SurveyId);
            // The answers come shuffled, the free text staying last.
            Assert.Equal(new[] { "drops", "sites", "slow" }, survey.Question.Children.Take(3).Select(x => x.Code).OrderBy(x => x).ToArray());
            Assert.Equal("other", survey.Question.Children.Last().Code);

            survey.GoBackCommand.Execute(new UIEventDescription { Action = "back" });

            var sent = Assert.Single(tracker.Events, x => x.Name == "ClientSurveyCompleted");
            var context = (Dictionary<string, object>)sent.Properties["Context"];
            Assert.Equal("connection-rating-1", context["SurveyId"]);
            Assert.Equal(2, context["Rating"]);
            Assert.False(context.ContainsKey("Choices"));
        }
    }
}
