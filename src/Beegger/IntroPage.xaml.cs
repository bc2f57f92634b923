/*
 * Runs the intro screen. On load it registers the intro sound with the shared media manager and
 * routes both the opened and ended events through playIntro, where a play counter decides whether
 * the sound plays again. The sound is stopped when the page loses focus or the play button is
 * pressed. The other handlers begin and stop the hover storyboards for the play, instructions and
 * highscores items, and OnloadIntro begins the intro storyboard.
 */
using System.Windows;
using System.Windows.Controls;
using SilverlightUtilLib;
using FarseerGames.FarseerPhysics;

namespace Beegger
{
    public partial class IntroPage : UserControl
    {
        #region Members

        private SuperMediaElement m_introSound;
        private int m_introPlayCount;
        /// <summary>
        /// Cap on how many times playIntro actually plays the sound; the first play on open counts
        /// too, so a value of 1 means the sound does not repeat when it ends.
        /// </summary>
        private const int MaxIntroLoopPlayCount = 1;

        #endregion

        #region Constructor

        public IntroPage()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(this.IntroPage_Loaded);
            this.LostFocus += new RoutedEventHandler(this.IntroPage_LostFocus);
        }

        void IntroPage_LostFocus(object sender, RoutedEventArgs e)
        {
            // m_introSound stays null until Loaded has run, so a focus loss before that has
            // nothing to stop.
            if (m_introSound != null)
            {
                m_introSound.Stop();
            }

        }

        #endregion    

        #region Event Handlers

        private void IntroPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Reset on each load so the play cap counts from zero again.
            m_introPlayCount = 0;

            // Register the mian sound file
            MediaManager.Instance.addMediaElement("Intro", "/Sounds/Intro.mp3");
            m_introSound = MediaManager.Instance.getMediaElement("Intro");
            m_introSound.ME.MediaEnded += new RoutedEventHandler(me_MediaEnded);
            m_introSound.ME.MediaOpened += new RoutedEventHandler(me_MediaOpened);
           
        }

        private void OnloadIntro(object sender, RoutedEventArgs e)
        {
            Storyboard_Intro.Begin();
        }

        private void MouseDownPlay(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_introSound != null)
            {
                m_introSound.Stop();
            }
        }

        void me_MediaOpened(object sender, RoutedEventArgs e)
        {
            playIntro();
        }

        void me_MediaEnded(object sender, RoutedEventArgs e)
        {
            playIntro();
        }

        private void playIntro()
        {
            //Add Intro sound to queue
            if (m_introPlayCount < IntroPage.MaxIntroLoopPlayCount)
            {
                // With the cap at 1, opening moves the count from 0 to 1 and plays; the ended
                // event then finds 1 < 1 false and the sound stays stopped.
                m_introPlayCount++;
                m_introSound.Stop();
                m_introSound.Play();
            }
        }

        private void MouseDownHighscores(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void MouseDownInstructions(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void MouseOverInstructionsShakes(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Storyboard_MouseOverInstructions.Begin();
        }

        private void MouseLeaveInstructionsStops(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Storyboard_MouseOverInstructions.Stop();
        }

        private void MouseOverHighscoresShakes(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Storyboard_MouseOverHighscores.Begin();
        }

        private void MouseLeaveHighscoresStops(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Storyboard_MouseOverHighscores.Stop();
        }

        private void Play_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Storyboard_MouseOverPlay.Begin();
        }

        private void Play_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Storyboard_MouseOverPlay.Stop();
        }
        
        #endregion
    }
}
