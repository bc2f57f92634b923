/*
 * Owns a canvas, one physics simulator and a game loop. init must run first: it creates the
 * simulator, points MediaManager.Instance at the canvas and subscribes the physics step ahead of
 * the caller's handler. Delegates run in subscription order, so each frame the world is stepped
 * before game code reads positions. Sprites join through addSprite, which gives each one a body, a
 * place in the sprite list and, if asked, a spot on the canvas.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Mathematics;

namespace SilverlightUtilLib
{
    /// <summary>
    /// Runs a physics game on a canvas: the simulator, the game loop that steps it, the keyboard,
    /// the sprites and the sounds.
    /// </summary>
    public class GameManager
    {
        /// <summary>
        /// Null until initKeyboardManager is called.
        /// </summary>
        protected KeyboardManager m_keyboardManager;
        protected SpriteList m_spriteList = new SpriteList();

        private Canvas m_gameCanvas;
        private PhysicsSimulator m_physicsSimulator;
        private GameLoop m_gameLoop;

        public void init(Canvas gameCanvas, Vector2 gravity, GameLoop.UpdateDelegate gameLoopUpdate)
        {
            m_gameCanvas = gameCanvas;
            m_physicsSimulator = new PhysicsSimulator(gravity);
            MediaManager.Instance = new MediaManager(gameCanvas);

            m_gameLoop = new GameLoop();
            m_gameLoop.Update += new GameLoop.UpdateDelegate(stepPhysics);
            if (gameLoopUpdate != null)
            {
                m_gameLoop.Update += gameLoopUpdate;
            }
            m_gameLoop.Start();
        }

        private void stepPhysics(TimeSpan elapsed)
        {
            m_physicsSimulator.Update((float)elapsed.TotalSeconds);
        }

        /// <summary>
        /// Handlers added here run after the physics step and after any handler given to init; init
        /// must come first.
        /// </summary>
        public void addGameLoopUpdateHandler(GameLoop.UpdateDelegate gameLoopUpdate)
        {
            m_gameLoop.Update += gameLoopUpdate;
        }

        public void initKeyboardManager(UIElement element)
        {
            m_keyboardManager = new KeyboardManager(element);
        }

        public void addSprite(SpriteWithPhysics sprite, bool isStatic, bool addToCanvas)
        {
            // Lets the sprite remove itself later, as a billboard does when its time is over.
            sprite.Manager = this;
            // Must come before placeUI, which reads X and Y from the new body. A position set
            // before this call carries over into the body.
            sprite.createPhysics(m_physicsSimulator, isStatic);
            m_spriteList.Add(sprite);

            if (addToCanvas)
            {
                m_gameCanvas.Children.Add(sprite.UI);
            }
            sprite.placeUI();
        }

        public void removeSprite(SpriteWithPhysics sprite, bool removeFromCanvas)
        {
            m_spriteList.Remove(sprite);
            m_physicsSimulator.Remove(sprite.Body);

            if (removeFromCanvas)
            {
                m_gameCanvas.Children.Remove(sprite.UI);
            }
        }

        public SpriteWithPhysics createAndAddStaticSprite(float x, float y, float width, float height, Type userControlType)
        {
            // userControlType needs a parameterless constructor and must be a FrameworkElement, or
            // this throws. For example, x 200, y 15, width 400, height 30 puts the control's
            // top-left corner at 0, 0.
            SpriteWithPhysics sprite = new SpriteWithPhysics((FrameworkElement)Activator.CreateInstance(userControlType), width, height);
            sprite.X = x;
            sprite.Y = y;
            addSprite(sprite, true, true);
            return sprite;
        }

        /// <summary>
        /// Removes every sprite and body, for a restart.
        /// </summary>
        public void reset(bool closeGame)
        {
            // This loop uses SpriteList's own enumerator, which walks a copy, so removing sprites
            // inside it is allowed. That enumerator hides List's rather than overriding it, so it
            // applies only where the variable's type is SpriteList.
            foreach (SpriteWithPhysics sprite in m_spriteList)
            {
                removeSprite(sprite, true);
            }
        }

        public void addMediaElement(string name, string uri)
        {
            MediaManager.Instance.addMediaElement(name, uri);
        }

        /// <summary>
        /// Walks a copy of the list, so sprites may be added and removed while it is walked;
        /// a sprite removed meanwhile is skipped.
        /// </summary>
        protected class SpriteList : List<SpriteWithPhysics>
        {
            public new IEnumerator<SpriteWithPhysics> GetEnumerator()
            {
                // ToArray takes the snapshot, and Contains then skips sprites removed since. A
                // sprite added during the walk is not visited.
                foreach (SpriteWithPhysics sprite in ToArray())
                {
                    if (Contains(sprite))
                    {
                        yield return sprite;
                    }
                }
            }
        }
    }
}
