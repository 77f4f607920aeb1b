using DaldaTro.Diagnostics.ViewModels;
using Prism.Events;
using System.Windows.Input;
using Xunit;

public class ReportFormTests
{
    [Fact]
    public void SendReportFormSendsOnlyADescriptionThatIsNotBlank()
    {
        var form = new SendReportViewModel(new EventAggregator(), null, null, null);
        ICommand send = form.SendReportCommand;
        int changes = 0;
        send.CanExecuteChanged += (s, e) => changes++;

        Assert.False(send.CanExecute(null));
        form.ReportMsgStr = "   ";
        Assert.False(send.CanExecute(null));
        form.ReportMsgStr = "The scan stops at 40 %";
        Assert.True(send.CanExecute(null));
        // Each assignment to ReportMsgStr raises one change notification, even the blank one that
        // leaves the command disabled, so two assignments give exactly two.
        Assert.Equal(2, changes);
    }
}
