/*
 * Drives the player's bee from the game's update calls. During the physics step, onCollision only
 * flags a touch by an enemy; update then acts on that flag, either starting death or raising
 * GoalReached once the centre is above the flower row. Death moves the bee into a collision
 * category that meets only the field edge and runs the fall storyboard. The storyboard's Completed
 * handler restores the saved categories and raises LifeLost. Both death and the goal need the fly
 * state and a running game.
 */
using System;
using System.Windows.Media;
using SilverlightUtilLib;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerCollisionCategories = FarseerGames.FarseerPhysics.Enums.CollisionCategories;

namespace Beegger
{
    /// <summary>
    /// The bee the player flies. Reaching the flower row raises GoalReached; touching an enemy
    /// kills it, takes a life and then raises LifeLost. It flies again while it has lives.
    /// </summary>
    public class BeeggerSprite : SpriteWithPhysics<BeeggerCtrl>
    {
        public enum States
        {
            fly,
            dying
        };

        // The bee's centre is this high up when it touches the flower row.
        private const float GoalLineY = 45.0f;

        /// <summary>
        /// Only the Collision call uses the handler's return value: false cancels that contact.
        /// With no handler subscribed, every contact goes ahead.
        /// </summary>
        public event BeeggerGameManager.gameEventHandler EventHandler;

        public RotateTransform rotateTransform = new RotateTransform();

        /// <summary>
        /// Set during the physics step, then read and cleared by the next update.
        /// </summary>
        private bool m_touchedEnemy;
        /// <summary>
        /// Saved by die and put back once the death storyboard completes.
        /// </summary>
        private FarseerCollisionCategories m_collisionCategories;
        private FarseerCollisionCategories m_collidesWith;

        public BeeggerSprite()
            : base(30, 30)
        {
            UI.RenderTransform = rotateTransform;
            UIAsType.Storyboard_BeeggerDies.Completed += new EventHandler(Storyboard_BeeggerDies_Completed);
        }

        /// <summary>
        /// Starts as fly, the enum's default value.
        /// </summary>
        public States CurrentState { get; private set; }

        public int Lives { get; set; }

        private bool isPlaying()
        {
            return CurrentState == States.fly
                && BeeggerGameManager.Instance.GameState == BeeggerGameManager.GameStates.Running;
        }

        protected override bool onCollision(Geom geometry, Geom otherGeometry)
        {
            if (BeeggerGameManager.Instance.isBeeggerEnemySprite(otherGeometry.Tag.GetType()))
            {
                m_touchedEnemy = true;
            }
            return EventHandler == null || EventHandler(this, BeeggerGameManager.EventType.Collision);
        }

        public override void update(TimeSpan elapsed)
        {
            base.update(elapsed);

            if (m_touchedEnemy && isPlaying())
            {
                die();
            }
            else if (Y < GoalLineY && isPlaying())
            {
                // Nothing here changes the state or moves the bee, so this fires on each update
                // while the centre stays above the line, unless the GoalReached handler ends it.
                playSound("goal");
                raiseEvent(BeeggerGameManager.EventType.GoalReached);
            }
            // Cleared on every update, so a touch that came while dying or paused never causes a
            // death later.
            m_touchedEnemy = false;
        }

        private void die()
        {
            CurrentState = States.dying;
            // Lives drops before LifeLost is raised, so that handler sees the new count.
            Lives -= 1;

            // The dying bee falls through the enemies to the ground.
            m_collisionCategories = Geometry.CollisionCategories;
            m_collidesWith = Geometry.CollidesWith;
            setCollisionInfo((FarseerCollisionCategories)BeeggerGameManager.CollisionCategories.DyingBeegger,
                (FarseerCollisionCategories)BeeggerGameManager.CollisionCategories.GameEdge);

            playSound("explosion");
            playSound("fall");
            UIAsType.Storyboard_BeeggerDies.Begin();
        }

        private void Storyboard_BeeggerDies_Completed(object sender, EventArgs e)
        {
            playSound("thud");
            setCollisionInfo(m_collisionCategories, m_collidesWith);
            raiseEvent(BeeggerGameManager.EventType.LifeLost);

            // At zero lives the state stays dying, so isPlaying stays false and the bee takes no
            // more touches or goals.
            if (Lives > 0)
            {
                CurrentState = States.fly;
            }
        }

        private void raiseEvent(BeeggerGameManager.EventType eventType)
        {
            if (EventHandler != null)
            {
                EventHandler(this, eventType);
            }
        }

        private static void playSound(string name)
        {
            SuperMediaElement sme = MediaManager.Instance[name];
            if (sme != null)
            {
                // Stopping first makes a sound that is already playing restart from the beginning.
                // An unregistered name plays nothing.
                sme.Stop();
                sme.Play();
            }
        }
    }
}
