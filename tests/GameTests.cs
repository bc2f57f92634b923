/*
 * Drives the whole game through GameRun on virtual time and checks what the canvas, the status
 * texts and the game manager show after clicks, key presses and waits. Each test builds a fresh
 * GameRun, sometimes with its own level XML, which the constructor writes over the level file only
 * while the App starts and then restores. Commands go to the host in the order given, so a "down"
 * without its "up" keeps the key held through every later wait. Positions come from Canvas.GetLeft
 * and GetTop, where a larger Top means lower on screen.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Beegger;
using SilverlightUtilLib;
using Xunit;

public class GameTests
{
    // Level 1 has no enemies; level 2 one leaf beside the bee's way up.
    private const string EasyLevels = "<Levels><Level Number=\"1\"><Name>A</Name></Level>"
        + "<Level Number=\"2\"><Name>B</Name><SpriteData Type=\"LEAF\" X=\"0\" Y=\"200\" ForceX=\"0\"/></Level></Levels>";

    /// <summary>
    /// Canvas left offset of an element on the game canvas; Top below is the matching vertical
    /// offset.
    /// </summary>
    private static double Left(System.Windows.UIElement element)
    {
        return Canvas.GetLeft(element);
    }

    private static double Top(System.Windows.UIElement element)
    {
        return Canvas.GetTop(element);
    }

    [Fact]
    public void StartShowsTheIntroPage()
    {
        var run = new GameRun();

        Assert.IsType<ThePage>(run.Host.Root);
        Assert.NotNull(run.Shown<IntroPage>());
        Assert.NotNull(run.Host.Find("Instructions"));
        Assert.NotNull(run.Host.Find("Highscores"));
        Assert.NotNull(run.Host.Find("Play"));
        // A normal start writes nothing to the host output, which is where a failed start reports
        // its message box (see the last test).
        Assert.Equal("", run.Output.ToString());
    }

    [Fact]
    public void PlayStartsLevelOne()
    {
        var run = new GameRun();
        run.Do("click Play");

        Assert.Null(run.Shown<IntroPage>());
        // Level 1 of the shipped level file starts with three life icons, score 0 and its four
        // enemies at the coordinates listed.
        Assert.Equal(3, run.Page.CanvasLives.Children.Count);
        Assert.Equal("0", run.Page.ScoreData.Text);
        Assert.Equal("1", run.Page.LevelData.Text);
        Assert.Equal(new[] { 105.0, 320.0 }, new[] { Left(run.Shown<PaperplaneRight>()), Top(run.Shown<PaperplaneRight>()) });
        Assert.Equal(new[] { 355.0, 260.0 }, new[] { Left(run.Shown<PaperplaneLeft>()), Top(run.Shown<PaperplaneLeft>()) });
        Assert.Equal(new[] { 255.0, 185.0 }, new[] { Left(run.Shown<Leaf>()), Top(run.Shown<Leaf>()) });
        Assert.Equal(new[] { 157.5, 127.5 }, new[] { Left(run.Shown<BirdRight>()), Top(run.Shown<BirdRight>()) });
        Assert.Equal("1", run.Shown<LevelScreen>().LevelData.Text);
        Assert.NotNull(run.Shown<FlowerGoals>());

        // After one second of virtual time the clock text has moved and the bee has entered, at
        // Left 260 and below Top 355.
        run.Do("wait 1000");
        Assert.Equal("00:00:95", run.Page.TimeData.Text);
        Assert.Equal(260, Left(run.Shown<BeeggerCtrl>()));
        Assert.True(Top(run.Shown<BeeggerCtrl>()) > 355);
    }

    [Fact]
    public void KeysFlyTheBeeAndTheFrameAndBarStopIt()
    {
        var run = new GameRun(EasyLevels);
        run.Do("click Play", "wait 1000");
        BeeggerCtrl bee = run.Shown<BeeggerCtrl>();
        int flights = 0;
        bee.Storyboard_BeeggerFlies.Completed += delegate { flights++; };
        // With no key held the bee settles at Top 378 to 379; later checks use this as its resting
        // height.
        Assert.InRange(Top(bee), 378, 379);

        // Holding Up lifts the bee, completes its flight storyboard at least once and plays the
        // flying sound.
        run.Do("down Up", "wait 300");
        Assert.True(Top(bee) < 370);
        Assert.True(flights > 0);
        Assert.Equal(MediaElementState.Playing, MediaManager.Instance["BeeFlying"].ME.CurrentState);

        // Releasing Up and holding Down for 300 ms records a height to compare with a run that
        // never pressed Down.
        run.Do("up Up", "down Down", "wait 300");
        double pushedDown = Top(bee);
        run.Do("up Down", "wait 1000");
        Assert.InRange(Top(bee), 378, 379);

        // J is a second way to rise: 200 ms of it lifts the bee above Top 350.
        run.Do("down J", "wait 200", "up J");
        Assert.True(Top(bee) < 350);
        run.Do("wait 2000", "down Right", "wait 300", "up Right");
        Assert.True(Left(bee) > 270);
        // Left is pressed and never released, so it stays held through the climb and the 1500 ms
        // wait that end with Left near 75.
        run.Do("down Left", "down Up", "wait 600", "up Up", "wait 1500");
        Assert.InRange(Left(bee), 74, 76);

        // A second run repeats the climb without Down; because a larger Top is lower, pushedDown
        // being greater means Down drove the bee lower.
        var unpushed = new GameRun(EasyLevels);
        unpushed.Do("click Play", "wait 1000", "down Up", "wait 300", "up Up", "wait 300");
        Assert.True(pushedDown > Top(unpushed.Shown<BeeggerCtrl>()));
    }

    [Fact]
    public void EnemiesMoveAsTheLevelFileSays()
    {
        var run = new GameRun();
        run.Do("click Play");
        PaperplaneRight planeRight = run.Shown<PaperplaneRight>();
        PaperplaneLeft planeLeft = run.Shown<PaperplaneLeft>();
        Leaf leaf = run.Shown<Leaf>();
        // Takes the left plane's sprite-sheet frames from its move storyboard: key frames 0 and 2
        // each hold an ImageBrush whose TranslateTransform offsets the sheet.
        var frames = (ObjectAnimationUsingKeyFrames)planeLeft.Storyboard_PlaneMove.Children[0];
        var firstSheet = (TranslateTransform)((ImageBrush)frames.KeyFrames[0].Value).Transform;
        var secondSheet = (TranslateTransform)((ImageBrush)frames.KeyFrames[2].Value).Transform;

        run.Do("wait 500");
        Assert.InRange(Left(planeRight), 133, 136);
        Assert.InRange(Top(leaf), 203, 207);
        Assert.True(firstSheet.X < 0);

        run.Do("wait 1000");
        // The leaf sways: from 203 to 207 at 500 ms it reaches Top 225 at 1500 ms and is back near
        // its starting 185 at 2050 ms.
        Assert.Equal(225, Top(leaf));
        run.Do("wait 550");
        Assert.InRange(Top(leaf), 185, 187);

        run.Do("wait 1950");
        Assert.InRange(Left(planeLeft), 430, 455);
        // After 4000 ms in all, the first sheet offset is -22 * 22 = -484 and the second sits at
        // (-110, -44).
        Assert.Equal(-22 * 22, firstSheet.X);
        Assert.Equal(new[] { -110.0, -44.0 }, new[] { secondSheet.X, secondSheet.Y });
    }

    [Fact]
    public void FlowersScoreAndTheSixthGivesTheBonusAndTheNextLevel()
    {
        var run = new GameRun(EasyLevels);
        // Up is pressed and never released, so the bee keeps climbing onto one flower after
        // another.
        run.Do("click Play", "down Up", "wait 1600");

        // One flower after 1600 ms: score 100, the first goal storyboard filling and the second
        // not begun, and the bee back low, below Top 300.
        Assert.Equal("100", run.Page.ScoreData.Text);
        Assert.Equal(ClockState.Filling, run.Shown<FlowerGoals>().Storyboard_BeeggerOnFlowerGoal1.GetCurrentState());
        Assert.Equal(ClockState.Stopped, run.Shown<FlowerGoals>().Storyboard_BeeggerOnFlowerGoal2.GetCurrentState());
        Assert.True(Top(run.Shown<BeeggerCtrl>()) > 300);

        run.Do("wait 7400");
        BonusScreen bonus = run.Shown<BonusScreen>();
        Assert.Equal(ClockState.Filling, run.Shown<FlowerGoals>().Storyboard_BeeggerOnFlowerGoal6.GetCurrentState());
        // Six flowers at 100 each give 600, and the score also holds the bonus shown; a bonus of
        // 950, for example, makes the score text 1550.
        Assert.Equal(600 + int.Parse(bonus.BonusCalcData.Text), int.Parse(run.Page.ScoreData.Text));
        Assert.True(int.Parse(bonus.BonusCalcData.Text) > 900);

        run.Do("wait 1000");
        Assert.Null(run.Shown<BonusScreen>());
        Assert.Equal("2", run.Page.LevelData.Text);
        Assert.Equal("2", run.Shown<LevelScreen>().LevelData.Text);
        Assert.NotNull(run.Shown<Leaf>());

        // Up is still held through level 2, and within 11 more seconds the game has ended.
        run.Do("wait 11000");
        Assert.NotNull(run.Shown<GameOver>());
    }

    [Fact]
    public void TouchingAnEnemyCostsALifeAndTheLastOneEndsTheGame()
    {
        var run = new GameRun();
        run.Do("click Play");
        PaperplaneRight plane = run.Shown<PaperplaneRight>();
        run.Do("down Up");
        // Polls in 20 ms steps, at most 150 times (3000 ms), and stops as soon as the first life
        // icon goes, so the checks below see the moment of the hit.
        for (int i = 0; i < 150 && run.Page.CanvasLives.Children.Count == 3; i++)
        {
            run.Do("wait 20");
        }

        Assert.Equal(2, run.Page.CanvasLives.Children.Count);
        // The enemy that was hit is removed from the canvas while the bee's death storyboard runs,
        // and the game goes on.
        Assert.DoesNotContain(plane, run.Page.GameSpace.Children);
        Assert.Equal(ClockState.Filling, run.Shown<BeeggerCtrl>().Storyboard_BeeggerDies.GetCurrentState());
        Assert.Null(run.Shown<GameOver>());

        // Up is still held, so the remaining two lives are lost within 8000 ms and the game ends.
        run.Do("wait 8000");
        Assert.Empty(run.Page.CanvasLives.Children);
        Assert.NotNull(run.Shown<GameOver>());
        Assert.Equal(BeeggerGameManager.GameStates.GameOver, run.Game.GameState);
    }

    [Theory]
    [InlineData("<SpriteData Type=\"WASP\" X=\"0\" Y=\"0\" ForceX=\"0\"/>", "Bad enemy type in level data: WASP")]
    [InlineData("<SpriteData Type=\"LEAF\" X=\"0\" Y=\"0\" ForceX=\"0\"><Path Name=\"P\" Data=\"PP:1:2:3  PP:4:5:6\"/></SpriteData>", "Ilegal Point in level data: :PP:1:2:3  PP:4:5:6")]
    public void BadLevelFileStopsTheStart(string spriteData, string error)
    {
        // Level 1 holds only the given sprite, so loading fails on it before the intro appears.
        var run = new GameRun("<Levels><Level Number=\"1\"><Name>A</Name>" + spriteData + "</Level></Levels>");

        // The failure comes out as a message box that the host writes to Output, and the intro
        // page is never shown.
        Assert.StartsWith("MessageBox: Error loading data file: " + error, run.Output.ToString());
        Assert.Null(run.Shown<IntroPage>());
    }
}
