/*
 * Runs the game framework under PluginHost with RealTime off, so each Wait advances the virtual
 * clock in frames of 1/60 s without sleeping. TestGame shows its canvas as the host's root and
 * calls update on each sprite in m_spriteList from the game loop. Box adds hooks that run on
 * update and on collision. The tests then check the canvas's children and the sprites' positions.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Beegger;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Mathematics;
using SilverlightUtilLib;
using Xunit;
using Categories = FarseerGames.FarseerPhysics.Enums.CollisionCategories;

public class FrameworkTests
{
    // A game that updates its sprites from the loop, as BeeggerGameManager does.
    private class TestGame : GameManager
    {
        public readonly Canvas Canvas = new Canvas();

        /// <summary>
        /// The canvas is shown before init, so it is already the host's root when the game starts
        /// adding elements.
        /// </summary>
        public TestGame(PluginHost host)
        {
            host.Show(Canvas);
            init(Canvas, new Vector2(0, 100), null);
            addGameLoopUpdateHandler(update);
        }

        private void update(TimeSpan elapsed)
        {
            foreach (SpriteWithPhysics sprite in m_spriteList)
            {
                sprite.update(elapsed);
            }
        }
    }

    private class Box : SpriteWithPhysics<Canvas>
    {
        public Action OnUpdate;
        public Func<bool> OnHit;
        public int Updates;

        public Box(float x, float y, float width) : base(width, 10)
        {
            X = x;
            Y = y;
        }

        public override void update(TimeSpan elapsed)
        {
            Updates++;
            OnUpdate?.Invoke();
            base.update(elapsed);
        }

        protected override bool onCollision(Geom geometry, Geom otherGeometry)
        {
            // A null OnHit answers true; a test that wants the bodies to pass sets it to return
            // false.
            return OnHit == null || OnHit();
        }
    }

    [Fact]
    public void SpritesAddedAndRemovedDuringAnUpdateOrACollisionTakeEffect()
    {
        var output = new StringWriter();
        var host = new PluginHost(output) { RealTime = false };
        var game = new TestGame(host);
        var doomed = new Box(400, 0, 10);
        var added = new Box(300, 0, 10);
        var remover = new Box(100, 0, 10);
        // OnUpdate clears itself, so the removal and the addition happen in one update only, while
        // the loop is still going through the sprites.
        remover.OnUpdate = () => { game.removeSprite(doomed, true); game.addSprite(added, false, true); remover.OnUpdate = null; };
        game.addSprite(remover, false, true);
        game.addSprite(doomed, false, true);

        var floor = new Box(200, 100, 400);
        var faller = new Box(200, 50, 10);
        faller.OnHit = () => { game.removeSprite(floor, true); return true; };
        game.addSprite(floor, true, true);
        game.addSprite(faller, false, true);

        // 2000 ms gives 2000 * 60 / 1000 = 120 frames.
        host.Wait(2000);

        // Dispatch prints any exception the application does not handle, so empty output means
        // none escaped a frame.
        Assert.Equal("", output.ToString());
        Assert.DoesNotContain(doomed.UI, game.Canvas.Children);
        Assert.Equal(0, doomed.Updates);
        Assert.Contains(added.UI, game.Canvas.Children);
        Assert.True(added.Updates > 50);
        Assert.DoesNotContain(floor.UI, game.Canvas.Children);
        Assert.True(faller.Y > 110, "the faller fell through where the floor was");
    }

    [Fact]
    public void CategoriesDecideWhoMeetsAndAFalseCallbackLetsThemPass()
    {
        var host = new PluginHost(new StringWriter()) { RealTime = false };
        var game = new TestGame(host);
        Box[] fallers = new Box[3];
        for (int i = 0; i < 3; i++)
        {
            var floor = new Box(100 + i * 150, 100, 100);
            fallers[i] = new Box(100 + i * 150, 50, 10);
            game.addSprite(floor, true, true);
            game.addSprite(fallers[i], false, true);
            // Floors are category 4 and fallers are category 1, meeting 4. Floor 1 only meets 8,
            // so its faller passes through, while floors 0 and 2 meet 1.
            floor.setCollisionInfo((Categories)4, i == 1 ? (Categories)8 : (Categories)1);
            fallers[i].setCollisionInfo((Categories)1, (Categories)4);
        }
        // Faller 2 could meet its floor, but this callback answers false, so it falls through.
        fallers[2].OnHit = () => false;

        host.Wait(2000);

        // Box passes 10 as the second size for every box, so a faller resting on the floor at Y
        // 100 sits near 90.
        Assert.InRange(fallers[0].Y, 89, 91);
        Assert.True(fallers[1].Y > 150);
        Assert.True(fallers[2].Y > 150);
    }

    [Fact]
    public void BillboardRemovesItselfAfterItsShowTime()
    {
        var host = new PluginHost(new StringWriter()) { RealTime = false };
        var game = new TestGame(host);
        var billboard = new BillboardSprite<LevelScreen>(TimeSpan.FromSeconds(1)) { Speed = new Vector2(0, -100) };
        billboard.X = 200;
        billboard.Y = 200;
        game.addSprite(billboard, false, true);

        // 500 ms is 30 frames, or 0.5 s at a speed of -100 in Y: 200 - 50 = 150.
        host.Wait(500);
        Assert.Contains(billboard.UI, game.Canvas.Children);
        Assert.InRange(billboard.Y, 145, 155);

        // 600 ms more brings the total to 1.1 s, past the 1 s show time.
        host.Wait(600);
        Assert.DoesNotContain(billboard.UI, game.Canvas.Children);
    }
}
