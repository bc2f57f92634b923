using System;
using System.Windows;
using SilverlightUtilLib;
using FarseerGames.FarseerPhysics.Mathematics;

namespace Beegger
{
    /// <summary>
    /// An enemy. With a LevelPath it follows the path's points in order and loops: a PathPoint
    /// is reached at the point's speed (pixels a second), a StopPoint holds it there for the
    /// point's speed in seconds, a JumpPoint puts it there at once. Without a path it crosses its
    /// row at Speed (pixels a second, negative to the left) and comes back in from the other side.
    /// </summary>
    public class EnemySprite<T> : SpriteWithPhysics<T> where T : FrameworkElement, new()
    {
        private int m_pointIndex;
        private TimeSpan m_stoppedTime;

        public EnemySprite(float width, float height)
            : base(width, height)
        {
        }

        public int Speed { get; set; }

        public Level.Path LevelPath { get; set; }

        public override void update(TimeSpan elapsed)
        {
            if (LevelPath == null)
            {
                crossRow();
            }
            else
            {
                followPath(elapsed);
            }
            base.update(elapsed);
        }

        private void crossRow()
        {
            float left = BeeggerGameManager.XOffset;
            float right = BeeggerGameManager.Instance.ScreenSize.X - BeeggerGameManager.XOffset;

            Body.LinearVelocity = new Vector2(Speed, 0);
            if (X > right)
            {
                X = left;
            }
            else if (X < left)
            {
                X = right;
            }
        }

        private void followPath(TimeSpan elapsed)
        {
            Level.Path.PosData point = LevelPath.posList[m_pointIndex];
            Vector2 toPoint = new Vector2(point.X - X, point.Y - Y);
            float distance = (float)Math.Sqrt(toPoint.X * toPoint.X + toPoint.Y * toPoint.Y);

            if (point.type == Level.Path.PosData.Type.StopPoint)
            {
                m_stoppedTime += elapsed;
                if (m_stoppedTime.TotalSeconds < point.speed)
                {
                    Body.LinearVelocity = Vector2.Zero;
                    X = point.X;
                    Y = point.Y;
                    return;
                }
                m_stoppedTime = TimeSpan.Zero;
            }
            else if (point.type != Level.Path.PosData.Type.JumpPoint && distance > point.speed * elapsed.TotalSeconds)
            {
                Body.LinearVelocity = toPoint * (point.speed / distance);
                return;
            }

            Body.LinearVelocity = Vector2.Zero;
            X = point.X;
            Y = point.Y;
            m_pointIndex = (m_pointIndex + 1) % LevelPath.posList.Count;
        }
    }

    public class PaperplaneRightSprite : EnemySprite<PaperplaneRight>
    {
        public PaperplaneRightSprite() : base(40, 20) { }
    }

    public class PaperplaneLeftSprite : EnemySprite<PaperplaneLeft>
    {
        public PaperplaneLeftSprite() : base(40, 20) { }
    }

    public class LeafSprite : EnemySprite<Leaf>
    {
        public LeafSprite() : base(40, 30) { }
    }

    public class DandelionSprite : EnemySprite<Dandelion>
    {
        public DandelionSprite() : base(30, 30) { }
    }

    public class ToritoLeftSprite : EnemySprite<Torito_L>
    {
        public ToritoLeftSprite() : base(50, 35) { }
    }

    public class ToritoRightSprite : EnemySprite<Torito_R>
    {
        public ToritoRightSprite() : base(50, 35) { }
    }

    public class BirdRightSprite : EnemySprite<BirdRight>
    {
        public BirdRightSprite() : base(35, 25) { }
    }

    public class BirdLeftSprite : EnemySprite<BirdLeft>
    {
        public BirdLeftSprite() : base(35, 25) { }
    }
}
