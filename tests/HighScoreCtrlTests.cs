/*
 * Checks the high-score control and its loading indicator on their own, each shown in a host on
 * virtual time, and then that every UserControl in the game and library assemblies builds its
 * content.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SilverlightUtilLib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HighScoreCtrlTests
{
    [Fact]
    public void SubmitModeShowsNameBoxWithTextSelectedAndHidesLoading()
    {
        var host = new PluginHost(new StringWriter()) { RealTime = false };
        var ctrl = new HighScoreCtrl();
        // The name is set before showing, so the test can see the control select it when shown.
        ctrl.SubmitScoreCtrl.nameTextBox.Text = "Bee";

        host.Show(ctrl);

        Assert.Equal(Visibility.Visible, ctrl.SubmitScoreCtrl.Visibility);
        Assert.Equal("Bee", ctrl.SubmitScoreCtrl.nameTextBox.SelectedText);
        Assert.Equal(Visibility.Collapsed, ctrl.LoadingFeedbackCtrl.Visibility);
    }

    [Fact]
    public void LoadingFeedbackBeginsItsStoryboardAgainEachTimeItCompletes()
    {
        var host = new PluginHost(new StringWriter()) { RealTime = false };
        var ctrl = new LoadingFeedbackCtrl();
        int completed = 0;
        ctrl.Storyboard_Loading.Completed += (s, e) => completed++;

        host.Show(ctrl);
        Assert.Equal(ClockState.Active, ctrl.Storyboard_Loading.GetCurrentState());

        // 4100 ms covers two completions here, and the storyboard is active again after each of
        // them.
        host.Wait(4100);
        Assert.Equal(2, completed);
        Assert.Equal(ClockState.Active, ctrl.Storyboard_Loading.GetCurrentState());
    }

    [Fact]
    public void EveryControlLoadsItsXaml()
    {
        // A host and an App instance are created before any control is built.
        new PluginHost(new StringWriter());
        new Beegger.App();
        var controls = new[] { typeof(Beegger.App).Assembly, typeof(HighScoreCtrl).Assembly }
            .SelectMany(a => a.GetTypes())
            .Where(t => t.IsSubclassOf(typeof(UserControl)));

        // The count is exact: adding or removing a UserControl in either assembly changes it.
        Assert.Equal(28, controls.Count());
        foreach (Type type in controls)
        {
            Assert.NotNull(((UserControl)Activator.CreateInstance(type)).Content);
        }
    }
}
