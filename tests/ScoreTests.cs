/*
 * Checks the high-score control against the local score service: listing, submitting with rank
 * text, and a service that is not there. Show sets the game name, score and mode on a fresh
 * control before the host shows it. Replies come over the network, so each check waits through
 * GameRun.WaitFor, which runs real time for up to 100 waits of 50 ms.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using SilverlightUtilLib;
using Xunit;

public class ScoreTests
{
    private static HighScoreCtrl Show(PluginHost host, bool submitMode, int score)
    {
        var ctrl = new HighScoreCtrl { GameName = "bbg", PlayerScore = score, isSubmitScoreMode = submitMode };
        host.Show(ctrl);
        return ctrl;
    }

    [Fact]
    public void ViewListsTheTableInScoreOrder()
    {
        using (var scores = GameRun.StartScores(5191))
        {
            var host = new PluginHost(new StringWriter()) { RealTime = false };
            var seed = new HighScoreCtrl();
            // Three scores are sent out of order through one control, so the view has to sort
            // them.
            seed.downloadScores("bbg", "Ann", 300);
            seed.downloadScores("bbg", "Bob", 500);
            seed.downloadScores("bbg", "Cy", 100);
            GameRun.WaitFor(host, () => seed.ScoreSubmitted);

            var ctrl = Show(host, false, 0);
            Assert.Equal(Visibility.Visible, ctrl.LoadingFeedbackCtrl.Visibility);
            // Waits for all three rows rather than relying on the seed wait alone.
            GameRun.WaitFor(host, () => ctrl.ScoresDataGrid.ItemsSource != null && ((IEnumerable<HighScoreCtrl.ScoreData>)ctrl.ScoresDataGrid.ItemsSource).Count() == 3);

            var rows = ((IEnumerable<HighScoreCtrl.ScoreData>)ctrl.ScoresDataGrid.ItemsSource).ToList();
            // Rows come highest score first, with positions 1 to 3: 500, 300, 100.
            Assert.Equal(new[] { "1 Bob 500", "2 Ann 300", "3 Cy 100" }, rows.Select(r => r.Position + " " + r.PlayerName + " " + r.Score));
            Assert.Equal(Visibility.Collapsed, ctrl.LoadingFeedbackCtrl.Visibility);
            // View mode sets no rank text and does not count as a submission.
            Assert.Equal("", ctrl.ScoreRankTextData.Text);
            Assert.False(ctrl.ScoreSubmitted);
        }
    }

    [Fact]
    public void SubmitSendsTheTypedNameAndShowsTheRank()
    {
        using (var scores = GameRun.StartScores(5192))
        {
            var host = new PluginHost(new StringWriter()) { RealTime = false };
            var first = Show(host, true, 700);
            host.Execute("type nameTextBox Maya");
            host.Execute("click submitButton");
            // The name panel hides at the click, before any reply.
            Assert.Equal(Visibility.Collapsed, first.SubmitScoreCtrl.Visibility);
            GameRun.WaitFor(host, () => first.ScoreSubmitted);
            Assert.Equal("Your Score of 700 is ranked 1 out of 1 submitted scores", first.ScoreRankTextData.Text);

            var second = Show(host, true, 400);
            host.Execute("type nameTextBox Theo");
            host.Execute("click submitButton");
            GameRun.WaitFor(host, () => second.ScoreSubmitted);
            // 400 is below the earlier 700, so it ranks 2 of 2.
            Assert.Equal("Your Score of 400 is ranked 2 out of 2 submitted scores", second.ScoreRankTextData.Text);
            Assert.Equal("Theo", ((IEnumerable<HighScoreCtrl.ScoreData>)second.ScoresDataGrid.ItemsSource).Last().PlayerName);
        }
    }

    [Fact]
    public void UnreachableServiceHidesLoadingAndListsNothing()
    {
        // The service is started and disposed at once, leaving the proxy pointed at a port with
        // nothing listening.
        GameRun.StartScores(5193).DisposeAsync().AsTask().Wait();
        var host = new PluginHost(new StringWriter()) { RealTime = false };
        var ctrl = Show(host, true, 700);
        host.Execute("type nameTextBox Maya");
        host.Execute("click submitButton");
        Assert.Equal(Visibility.Visible, ctrl.LoadingFeedbackCtrl.Visibility);

        // The loading indicator goes once the failed request is handled; the grid stays empty and
        // no submission is recorded.
        GameRun.WaitFor(host, () => ctrl.LoadingFeedbackCtrl.Visibility == Visibility.Collapsed);
        Assert.Equal(Visibility.Collapsed, ctrl.LoadingFeedbackCtrl.Visibility);
        Assert.Null(ctrl.ScoresDataGrid.ItemsSource);
        Assert.False(ctrl.ScoreSubmitted);
    }
}
