using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Foundation.ServiceDiscovery.Configuration.Survey;
using Prism.Regions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Survey;
using Xunit;
using ZenneBex.Executable.ViewModels;

namespace ZenneBex.Executable.Tests
{
    /// <summary>
    /// The survey after a bad rating. Picking an answer and the rating dialog's stars go on to WPF
    /// views (MainView, BadRatingView), which do not load under Mono; leaving the first question
    /// still sends the survey.
    /// </summary>
    public sealed class RatingTests
    {
        [Fact]
        public void LeavingTheFirstQuestionSendsTheSurveyWithoutChoices()
        {
            var tracker = new RecordingEventTracker();
            var navigation = new RecordingNavigationService();
            var survey = new BadRatingViewModel(new FixedSurveyService(), tracker, new FixedConnectionStateInfo())
            {
                EventTracker = new RecordingMetaEventTracker(),
                NavigationService = navigation
            };

            survey.OnNavigatedTo(new NavigationContext(null, new Uri("BadRatingView", UriKind.Relative), new NavigationParameters { { "Notes", "Rating" }, { "Rating", 2 } }));
            Assert.True(SpinWait.SpinUntil(() => survey.SurveyId == "rating-1" && !survey.IsBusy, TimeSpan.FromSeconds(5)));
            Assert.Equal(new[] { "slow", "other" }, survey.Question.Children.Select(x => x.Code).ToArray());

            survey.GoBackCommand.Execute(new UIEventDescription { Action = "back" });

            var sent = Assert.Single(tracker.Events, x => x.Name == "ClientSurveyCompleted");
            var context = (Dictionary<string, object>)sent.Properties["Context"];
            Assert.Equal("rating-1", context["SurveyId"]);
            Assert.Equal(2, context["Rating"]);
            Assert.False(context.ContainsKey("Choices"));
        }

        private sealed class FixedSurveyService : ISurveyService
        {
            public Task<SurveyConfig> GetSurveyAsync() => Task.FromResult(new SurveyConfig
            {
                ConnectionRating = new ConnectionRating
                {
                    Id = "rating-1",
                    Question = new Question
                    {
                        Code = "root",
                        Type = QuestionType.Category,
                        Children = new[]
                        {
                            new Question { Code = "slow", Type = QuestionType.Option, Message = "Slow" },
                            new Question { Code = "other", Type = QuestionType.TextBox, Message = "Other" }
                        }
                    }
                }
            });
        }
    }
}
