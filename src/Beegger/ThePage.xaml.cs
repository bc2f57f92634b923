/*
 * Hosts the game page. On load it creates the game manager and passes it this page, the GameSpace
 * canvas and a gravity vector, and any setup error is shown in a message box before being
 * rethrown. The public set methods refresh the lives, score, level and clock displays from values
 * passed in. The remaining handlers end the game by setting the manager's state to GameOver,
 * toggle the shared mute flag and switch the visual states of the sound and quit buttons.
 */
using System;
using SilverlightUtilLib;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Mathematics;

namespace Beegger
{
    public partial class ThePage : UserControl
    {
        private BeeggerGameManager m_gameManager;
        /// <summary>
        /// Tracks only which sound button visual state is shown; it is flipped on mouse up,
        /// separately from MediaManager.Mute, which is flipped on mouse down.
        /// </summary>
        public bool isSoundOff = false;

        public ThePage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(this.Page_Loaded);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            initGame();
        }

        private void initGame()
        {
            // setup the wrapper around farseer physics
            try
            {
                m_gameManager = new BeeggerGameManager();

                Vector2 gravity = new Vector2(0, 100);

                Canvas gameSpace = (Canvas)this.FindName("GameSpace");
                m_gameManager.init(this, gameSpace, gravity, null);
            }
            catch (Exception err)
            {
                // The error is shown to the user and then rethrown unchanged, so the failure still
                // propagates out of the Loaded handler.
                MessageBox.Show(err.Message);

                throw;
            }
        }

        public void setLivesUI(int numOfLives)
        {
            // Children are rebuilt only when the count differs, so repeated calls with the same
            // number of lives leave the existing icons in place; zero lives clears the canvas.
            if (numOfLives != CanvasLives.Children.Count)
            {
                // rebuild lives from scratch
                CanvasLives.Children.Clear();

                for (int i = 0; i < numOfLives; i++)
                {
                    BeeggerLifeCtrl life = new BeeggerLifeCtrl();
                    // Icons sit 20 units apart after an 8 unit margin, so lives 0, 1 and 2 are
                    // placed at left 8, 28 and 48.
                    life.SetValue(Canvas.LeftProperty, (double)(i * 20 + 8));
                    CanvasLives.Children.Add(life);
                }
            }
        }

        public void setScoreUI(int score)
        {
            ScoreData.Text = score.ToString();
        }

        public void setLevelUI(int level)
        {
            LevelData.Text = level.ToString();
        }

        public void setClockUI(TimeSpan elapsedTime)
        {
            // convert the elapsed ticks to a human readable format
            int timeMillis = elapsedTime.Milliseconds / 10;
            // Milliseconds / 10 gives hundredths of a second, so 1 minute 5.437 seconds shows as
            // 01:05:43; hours are dropped because only the Minutes component, 0 to 59, is used.
            string timeString = string.Format("{0:00}:{1:00}:{2:00}",
                                              elapsedTime.Minutes, elapsedTime.Seconds,
                                              timeMillis);
            TimeData.Text = timeString;
        }

        #region Event Handlers

        private void MouseDownAlsavioLink(object sender, RoutedEventArgs e)
        {
            Browser.navigate("http://www.alsavio.com");
        }

        private void MouseDownQuitGame(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            m_gameManager.setGameState(BeeggerGameManager.GameStates.GameOver);
        }

        private void MouseDownSoundOnOff(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only the shared mute flag changes here; the matching button state is switched on
            // mouse up.
            MediaManager.Instance.Mute = !MediaManager.Instance.Mute;
        }

        private void MouseUpSoundOnOff(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (isSoundOff)
            {
                // isSoundOff still holds its old value here, so true means the sound was off and
                // the button now shows SoundOn.
                VisualStateManager.GoToState(this, "SoundOn", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "SoundOff", true);
            }
            isSoundOff = !isSoundOff;
        }

        private void MEnterQgameZoomIn(object sender, System.Windows.Input.MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "MouseEnter", true);
        }

        private void MEnterQgameZoomOut(object sender, System.Windows.Input.MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "MouseLeaves", true);
        }

        private void MouseEnterSoundZoomIn(object sender, System.Windows.Input.MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "MouseEnter1", true);
        }

        private void MouseEnterSoundZoomOut(object sender, System.Windows.Input.MouseEventArgs e)
        {
            VisualStateManager.GoToState(this, "MouseLeaves1", true);
        }

        #endregion
    }
}
