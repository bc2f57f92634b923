using System;
using SilverlightUtilLib;

namespace Beegger
{
    /// <summary>
    /// Shows the time bonus, adds it to the score, and raises BonusScreenFinished when its
    /// show time is over.
    /// </summary>
    public class BonusScreenSprite : BillboardSprite<BonusScreen>
    {
        public event BeeggerGameManager.gameEventHandler EventHandler;

        public BonusScreenSprite(TimeSpan showTime)
            : base(showTime)
        {
        }

        public void setBonusAmount(int bonus)
        {
            UIAsType.BonusCalcData.Text = bonus.ToString();
            BeeggerGameManager.Instance.GameScore += bonus;
        }

        protected override void showTimeOver()
        {
            base.showTimeOver();

            if (EventHandler != null)
            {
                EventHandler(this, BeeggerGameManager.EventType.BonusScreenFinished);
            }
        }
    }
}
