/*
 * Exercises the menus around the game: the intro buttons, the instructions and high-score screens,
 * the game-over choices, sound toggling, the S key and hover effects. Each test drives a GameRun
 * by clicking and hovering named elements, then checks which screen is the newest visible one on
 * the canvas and what state the game manager is in. Tests that need scores start the score service
 * on their own port and dispose it with using, so the proxy it installs points at a live service
 * only while that test runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Beegger;
using SilverlightUtilLib;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Rows of a score grid, or none while ItemsSource is still null, so WaitFor can poll Any()
    /// before the reply has filled the grid.
    /// </summary>
    private static IEnumerable<HighScoreCtrl.ScoreData> Rows(HighScoreCtrl ctrl)
    {
        return (IEnumerable<HighScoreCtrl.ScoreData>)ctrl.ScoresDataGrid.ItemsSource ?? new HighScoreCtrl.ScoreData[0];
    }

    [Fact]
    public void InstructionsShowAndDoneReturnsToTheIntro()
    {
        var run = new GameRun();
        run.Do("click Instructions");
        InstructionsScreen screen = run.Shown<InstructionsScreen>();

        Assert.Null(run.Shown<IntroPage>());
        Assert.Equal("Done!", screen.BackButton.Content);
        // The back button uses the shared style from the application resources, compared by
        // reference.
        Assert.Same(Application.Current.Resources["ButtonStyle92"], screen.BackButton.Style);

        run.Do("click BackButton");
        Assert.DoesNotContain(screen, run.Page.GameSpace.Children);
        Assert.NotNull(run.Shown<IntroPage>());
    }

    [Fact]
    public void HighscoresListTheServiceTableAndBackReturnsToTheIntro()
    {
        using (GameRun.StartScores(5194))
        {
            var run = new GameRun();
            var seed = new HighScoreCtrl();
            // A separate control submits one score first, and the test waits until it is stored,
            // so the table opened next has exactly one row.
            seed.downloadScores("bbg", "Ann", 300);
            GameRun.WaitFor(run.Host, () => seed.ScoreSubmitted);

            run.Do("click Highscores");
            HighScoreCtrl table = run.Shown<HighScoreCtrl>();
            GameRun.WaitFor(run.Host, () => Rows(table).Any());
            Assert.Equal("Ann", Rows(table).Single().PlayerName);

            run.Do("click BackButton");
            Assert.Null(run.Shown<HighScoreCtrl>());
            Assert.NotNull(run.Shown<IntroPage>());
        }
    }

    [Fact]
    public void QuitGameDuringPlayShowsGameOver()
    {
        var run = new GameRun();
        run.Do("click Play", "wait 500");
        Assert.NotNull(run.Shown<LevelScreen>());
        run.Do("click Quit_Game");

        Assert.Null(run.Shown<LevelScreen>());
        Assert.NotNull(run.Shown<GameOver>());
        Assert.Equal(BeeggerGameManager.GameStates.GameOver, run.Game.GameState);
    }

    [Fact]
    public void GameOverChoicesStartAgainOrQuitToTheIntro()
    {
        var run = new GameRun();
        // Holding Up for 2 s in level 1 costs at least one life, so Try Again has to restore all
        // three.
        run.Do("click Play", "down Up", "wait 2000", "up Up");
        Assert.True(run.Page.CanvasLives.Children.Count < 3);
        run.Do("click Quit_Game", "click tryAgain");

        Assert.Null(run.Shown<GameOver>());
        Assert.Equal(3, run.Page.CanvasLives.Children.Count);
        Assert.Equal("0", run.Page.ScoreData.Text);
        Assert.Equal("1", run.Shown<LevelScreen>().LevelData.Text);
        Assert.Equal(BeeggerGameManager.GameStates.Running, run.Game.GameState);

        // Quits to the intro, then plays again to check that a game can start after leaving one.
        run.Do("click Quit_Game", "click quitGame");
        Assert.NotNull(run.Shown<IntroPage>());
        Assert.Null(run.Shown<GameOver>());

        run.Do("click Play");
        Assert.Equal(BeeggerGameManager.GameStates.Running, run.Game.GameState);
        Assert.NotNull(run.Shown<BeeggerCtrl>());
    }

    [Fact]
    public void SubmitScoreStoresTheScoreAndCanBeDoneOnce()
    {
        using (GameRun.StartScores(5195))
        {
            var run = new GameRun();
            // Quitting at once leaves a score of 0 to submit.
            run.Do("click Play", "click Quit_Game", "click submitScore");
            HighScoreCtrl submit = run.Shown<HighScoreCtrl>();
            Assert.Equal(Visibility.Visible, submit.SubmitScoreCtrl.Visibility);

            run.Do("type nameTextBox Maya", "click submitButton");
            GameRun.WaitFor(run.Host, () => submit.ScoreSubmitted);
            Assert.Equal("Maya", Rows(submit).Single().PlayerName);
            // The service on this port starts empty, so the single submitted score ranks 1 of 1.
            Assert.Equal("Your Score of 0 is ranked 1 out of 1 submitted scores", submit.ScoreRankTextData.Text);

            run.Do("click BackButton");
            Assert.NotNull(run.Shown<GameOver>());
            Assert.Null(run.Shown<HighScoreCtrl>());
            // After one submission the game-over screen no longer offers its submit button.
            Assert.Null(run.Host.Find("submitScore"));
            Assert.Equal(BeeggerGameManager.GameStates.GameOver, run.Game.GameState);
        }
    }

    [Fact]
    public void SoundTogglesMuteAndTheLabelsFollowAtTheNextGame()
    {
        var run = new GameRun();
        // Muting sets the manager flag and mutes the intro music that is already playing; the
        // button moves to its SoundOff state.
        run.Do("click Sound_On_Off");
        Assert.True(MediaManager.Instance.Mute);
        Assert.True(MediaManager.Instance["Intro"].ME.IsMuted);
        Assert.Equal("SoundOff", run.Page.SoundOnOff.CurrentState.Name);

        // Music started after muting is muted too, and the On and Off labels in play are set from
        // the mute flag as the game starts.
        run.Do("click Play");
        Assert.True(MediaManager.Instance["BackgroundMusic"].ME.IsMuted);
        Assert.Equal(Visibility.Visible, run.Page.On.Visibility);
        Assert.Equal(Visibility.Collapsed, run.Page.Off.Visibility);

        run.Do("click Sound_On_Off");
        Assert.False(MediaManager.Instance["BackgroundMusic"].ME.IsMuted);
        Assert.Equal("SoundOn", run.Page.SoundOnOff.CurrentState.Name);
    }

    [Fact]
    public void LinkNavigatesToTheSite()
    {
        var run = new GameRun();
        run.Do("click ButtonAlsavioLink");

        // The link button opens no browser here; the host reports the navigation on its output.
        Assert.Contains("Navigate: http://www.alsavio.com/", run.Output.ToString());
    }

    [Fact]
    public void SKeyStartsAGameOnlyFromTheIntroAndGameOver()
    {
        var run = new GameRun();
        // On the intro, S starts a game.
        run.Do("down S", "wait 50", "up S");
        Assert.Equal(BeeggerGameManager.GameStates.Running, run.Game.GameState);
        Assert.Null(run.Shown<IntroPage>());

        PaperplaneRight plane = run.Shown<PaperplaneRight>();
        // During play S does nothing: the same plane instance is still shown, so no new game was
        // set up.
        run.Do("down S", "wait 50", "up S");
        Assert.Same(plane, run.Shown<PaperplaneRight>());

        // On the submit-score screen S is ignored too; back on game over it starts a new game.
        run.Do("click Quit_Game", "click submitScore", "down S", "wait 50", "up S");
        Assert.Equal(BeeggerGameManager.GameStates.SubmitScore, run.Game.GameState);

        run.Do("click BackButton", "down S", "wait 50", "up S");
        Assert.Equal(BeeggerGameManager.GameStates.Running, run.Game.GameState);
        Assert.Null(run.Shown<GameOver>());
    }

    [Fact]
    public void HoveringBeginsAndStopsTheEffects()
    {
        var run = new GameRun();
        IntroPage intro = run.Shown<IntroPage>();
        run.Do("enter Play");
        Assert.Equal(ClockState.Active, intro.Storyboard_MouseOverPlay.GetCurrentState());
        run.Do("leave Play");
        Assert.Equal(ClockState.Stopped, intro.Storyboard_MouseOverPlay.GetCurrentState());

        // The frame buttons use visual states, not storyboards, so their hover is checked by state
        // name.
        run.Do("enter Quit_Game");
        Assert.Equal("MouseEnter", run.Page.QuitGameMouseEnter.CurrentState.Name);
        run.Do("leave Quit_Game", "enter Sound_On_Off");
        Assert.Equal("MouseLeaves", run.Page.QuitGameMouseEnter.CurrentState.Name);
        Assert.Equal("MouseEnter1", run.Page.TurnSoundMouse.CurrentState.Name);

        run.Do("click Play", "click Quit_Game", "enter tryAgain");
        GameOver gameOver = run.Shown<GameOver>();
        Assert.Equal(ClockState.Active, gameOver.Storyboard_tryAgain.GetCurrentState());
        run.Do("leave tryAgain");
        Assert.Equal(ClockState.Stopped, gameOver.Storyboard_tryAgain.GetCurrentState());
    }
}
