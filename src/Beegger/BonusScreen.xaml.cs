/*
 * Plays a sound effect when the bonus screen appears. On load it registers the sound with the
 * shared media manager, subscribes to its opened and ended events and tries playback at once; the
 * opened handler tries again once the media has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using SilverlightUtilLib;
using FarseerGames.FarseerPhysics;

namespace Beegger
{
    public partial class BonusScreen : UserControl
    {
        private SuperMediaElement m_BonusSound;

        #region Constructor

        public BonusScreen()
        {
            InitializeComponent();

            this.Loaded += new System.Windows.RoutedEventHandler(this.BonusScreen_Loaded);
        }

        #endregion    

        #region Event Handlers

        private void BonusScreen_Loaded(object sender, RoutedEventArgs e)
        {
            // Register the mian sound file
            MediaManager.Instance.addMediaElement("ChaChingMix", "/Sounds/ChaChingMix.mp3");
            m_BonusSound = MediaManager.Instance.getMediaElement("ChaChingMix");
            m_BonusSound.ME.MediaEnded += new RoutedEventHandler(me_MediaEnded);
            m_BonusSound.ME.MediaOpened += new RoutedEventHandler(me_MediaOpened);
            
            // Called here as well as from the opened handler, since the media may not have opened
            // yet when the control loads.
            playBonusSound();
        }

        void me_MediaOpened(object sender, RoutedEventArgs e)
        {
            playBonusSound();
        }

        void me_MediaEnded(object sender, RoutedEventArgs e)
        {
        }

        private void playBonusSound()
        {
                // Stop comes before Play, so a second call from the opened handler starts the
                // sound again from a stopped state.
                m_BonusSound.Stop();
                m_BonusSound.Play();      
        }
       
        #endregion
    }
}
