using System.Windows.Media.Animation;
using SilverlightUtilLib;

namespace Beegger
{
    /// <summary>
    /// The row of six flowers at the top of the field. Each reached flower shows a bee on it;
    /// the flowers fill from the first.
    /// </summary>
    public class FlowerGoalsSprite : SpriteWithPhysics<FlowerGoals>
    {
        private const int GoalCount = 6;
        private int m_unreachedGoalsCount = GoalCount;

        public FlowerGoalsSprite()
            : base(400, 30)
        {
        }

        public int UnreachedGoalsCount
        {
            get
            {
                return m_unreachedGoalsCount;
            }
            set
            {
                m_unreachedGoalsCount = value;
                Storyboard beeOnFlower = UIAsType.FindName("Storyboard_BeeggerOnFlowerGoal" + (GoalCount - value)) as Storyboard;
                if (beeOnFlower != null)
                {
                    beeOnFlower.Begin();
                }
            }
        }
    }
}
