/*
 * Shows the game-over screen with three clickable text options. Hovering over an option begins
 * that option's storyboard, which fades the GameOverLeaf image from its XAML opacity of zero up to
 * fully opaque. Leaving the option stops the storyboard, and the image returns to zero opacity.
 * The three storyboards differ only in fade length: 0.3, 0.4 and 0.5 seconds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Beegger
{
    public partial class GameOver : UserControl
    {
        public GameOver()
        {
            InitializeComponent();
        }

        private void MouseDownTryagain(object sender, MouseButtonEventArgs e)
        {

        }

        private void MouseDownQuitGame(object sender, MouseButtonEventArgs e)
        {

        }

        private void MouseDownSubmitScore(object sender, MouseButtonEventArgs e)
        {

        }

        private void MouseEnterTryAgain(object sender, MouseEventArgs e)
        {
            this.Storyboard_tryAgain.Begin();
        }

        private void MouseLeaveTryAgain(object sender, MouseEventArgs e)
        {
            // Stop is used rather than Pause, so the next hover restarts the fade from zero
            // instead of resuming partway through.
            this.Storyboard_tryAgain.Stop();
        }

        private void MouseEnterQuitGame(object sender, MouseEventArgs e)
        {
            this.Storyboard_quitGame.Begin();
        }

        private void MouseLeaveQuitGame(object sender, MouseEventArgs e)
        {
            this.Storyboard_quitGame.Stop();
        }

        private void MouseEnterSubmitScore(object sender, MouseEventArgs e)
        {
            this.Storyboard_submitScore.Begin();
        }

        private void MouseLeaveSubmitScore(object sender, MouseEventArgs e)
        {
            this.Storyboard_submitScore.Stop();
        }
    }
}
