/*
 * Ties a FrameworkElement to a Farseer body. Until GameManager.addSprite calls createPhysics, X
 * and Y are kept in a plain field; after that the body owns the position. Each update copies the
 * body's centre to the control's Canvas.Left and Top. The generic class creates its control,
 * EdgeSprite wraps one already on the page, and BillboardSprite moves itself by Speed and removes
 * itself after a set time.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Enums;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;

namespace SilverlightUtilLib
{
    /// <summary>
    /// A control on the game canvas moved by a rectangular physics body. X and Y are the body's
    /// centre; a width or height of 0 takes the size of the first sized element in the control.
    /// </summary>
    public class SpriteWithPhysics
    {
        private Vector2 m_position;
        private Vector2 m_size;

        /// <summary>
        /// Set by GameManager.addSprite and null before that.
        /// </summary>
        internal GameManager Manager;

        public SpriteWithPhysics(FrameworkElement ui, float width, float height)
        {
            UI = ui;
            // Both sizes must be positive to be used. If either one is 0, both come from measure.
            m_size = (width > 0 && height > 0) ? new Vector2(width, height) : measure(ui);
        }

        public FrameworkElement UI { get; private set; }
        public Body Body { get; private set; }
        public Geom Geometry { get; private set; }

        public float X
        {
            get { return Body != null ? Body.Position.X : m_position.X; }
            // Setting X keeps the current Y, which is read from the body once there is one.
            set { setPosition(new Vector2(value, Y)); }
        }

        public float Y
        {
            get { return Body != null ? Body.Position.Y : m_position.Y; }
            set { setPosition(new Vector2(X, value)); }
        }

        private void setPosition(Vector2 position)
        {
            m_position = position;
            if (Body != null)
            {
                Body.Position = position;
            }
        }

        internal void createPhysics(PhysicsSimulator simulator, bool isStatic)
        {
            Body = BodyFactory.Instance.CreateRectangleBody(simulator, m_size.X, m_size.Y, 1);
            Body.IsStatic = isStatic;
            // Carries over a position that was set before the sprite was added.
            Body.Position = m_position;
            Geometry = GeomFactory.Instance.CreateRectangleGeom(simulator, Body, m_size.X, m_size.Y);
            // Lets collision handlers reach the sprite from the other geometry, as BeeggerSprite
            // does with otherGeometry.Tag.
            Geometry.Tag = this;
            Geometry.OnCollision += new CollisionEventHandler(onCollision);
        }

        public void setCollisionInfo(CollisionCategories categories, CollisionCategories collidesWith)
        {
            // Needs createPhysics first, because Geometry is null before it.
            Geometry.CollisionCategories = categories;
            Geometry.CollidesWith = collidesWith;
        }

        /// <summary>
        /// Called for each step in which this sprite touches another; false cancels the contact.
        /// </summary>
        protected virtual bool onCollision(Geom geometry, Geom otherGeometry)
        {
            return true;
        }

        public virtual void update(TimeSpan elapsed)
        {
            placeUI();
        }

        internal void placeUI()
        {
            // X and Y are the centre. For example, X 100 with width 30 puts the left edge at 85.
            Canvas.SetLeft(UI, X - m_size.X / 2);
            Canvas.SetTop(UI, Y - m_size.Y / 2);
        }

        private static Vector2 measure(UIElement element)
        {
            FrameworkElement frameworkElement = element as FrameworkElement;
            // An unset Width or Height is NaN, which fails the > 0 test, so only explicit sizes
            // count here.
            if (frameworkElement != null && frameworkElement.Width > 0 && frameworkElement.Height > 0)
            {
                return new Vector2((float)frameworkElement.Width, (float)frameworkElement.Height);
            }

            // Takes the children of a panel or the content of a UserControl. Any other element
            // gives a single null here, which leads to the 1 x 1 fallback.
            IEnumerable<UIElement> children = element is Panel ? ((Panel)element).Children : (IEnumerable<UIElement>)new[] { (element as UserControl)?.Content };
            foreach (UIElement child in children)
            {
                Vector2 size = child == null ? Vector2.Zero : measure(child);
                if (size.X > 0)
                {
                    return size;
                }
            }
            return new Vector2(1, 1);
        }
    }

    public class SpriteWithPhysics<T> : SpriteWithPhysics where T : FrameworkElement, new()
    {
        public SpriteWithPhysics(float width, float height)
            : base(new T(), width, height)
        {
        }

        public T UIAsType
        {
            get { return (T)UI; }
        }
    }

    /// <summary>
    /// An element already on the page, such as the field's frame, as a sprite of its own size.
    /// </summary>
    public class EdgeSprite : SpriteWithPhysics
    {
        public EdgeSprite(FrameworkElement element)
            : base(element, 0, 0)
        {
        }
    }

    /// <summary>
    /// Shows a T that moves at Speed and removes itself once its show time is over.
    /// </summary>
    public class BillboardSprite<T> : SpriteWithPhysics<T> where T : FrameworkElement, new()
    {
        private TimeSpan m_showTime;
        private TimeSpan m_shownTime;

        public BillboardSprite(TimeSpan showTime)
            : base(0, 0)
        {
            m_showTime = showTime;
        }

        public Vector2 Speed { get; set; }

        public override void update(TimeSpan elapsed)
        {
            m_shownTime += elapsed;
            // From this update on, the sprite is neither moved nor placed again.
            if (m_shownTime >= m_showTime)
            {
                showTimeOver();
                return;
            }

            // Velocity gathered in the physics step is dropped, so the motion comes from Speed.
            // For example, Speed (0, -20) over 0.5 s moves the sprite 10 up.
            Body.LinearVelocity = Vector2.Zero;
            Body.Position = Body.Position + Speed * (float)elapsed.TotalSeconds;
            base.update(elapsed);
        }

        protected virtual void showTimeOver()
        {
            // Manager is null unless the sprite was added through a GameManager.
            Manager.removeSprite(this, true);
        }
    }
}
