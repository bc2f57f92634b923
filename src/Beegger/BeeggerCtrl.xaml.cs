/*
 * Player control that starts its begin-level storyboard when it loads and keeps a flag for whether
 * the flying storyboard is running. The flag is raised when flying starts and cleared either by an
 * explicit stop or by the storyboard's Completed event, which the constructor subscribes to.
 */
using System.Windows;
using System;
using System.Windows.Controls;

namespace Beegger
{
    /// <summary>
    /// Beegger is the player that the user controls
    /// </summary>
    public partial class BeeggerCtrl : UserControl
    {
        bool m_isFlyingAnimationPlaying = false;

        public BeeggerCtrl()
        {
            InitializeComponent();
            Storyboard_BeeggerFlies.Completed += new EventHandler(Storyboard_BeeggerFlies_Completed);
        }

        public bool isFlyingAnimationPlaying()
        {
            return m_isFlyingAnimationPlaying;
        }

        void Storyboard_BeeggerFlies_Completed(object sender, EventArgs e)
        {
            m_isFlyingAnimationPlaying = false;
        }

        public void playFlyingAnimation()
        {
            Storyboard_BeeggerFlies.Begin();
            // Raised after Begin; callers read it through isFlyingAnimationPlaying.
            m_isFlyingAnimationPlaying = true;
        }

        public void stopFlyingAnimation()
        {
            Storyboard_BeeggerFlies.Stop();
            m_isFlyingAnimationPlaying = false;
        }

        private void OnLoadBeeggerBeginLevel(object sender, RoutedEventArgs e)
        {
            Storyboard_BeeggerBeginLevel.Begin();
        }
    }
}
