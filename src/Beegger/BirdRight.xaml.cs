/*
 * Starts the right-hand bird's flight animation as soon as the control is loaded, by hooking the
 * Loaded event in the constructor and beginning the storyboard there.
 */
using System.Windows;
using System.Windows.Controls;
using SilverlightUtilLib;
using FarseerGames.FarseerPhysics;

namespace Beegger
{
    public partial class BirdRight : UserControl
    {
        public BirdRight()
        {
            InitializeComponent();

            this.Loaded += new System.Windows.RoutedEventHandler(this.BirdRight_Loaded);
        }

        #region Event Handlers
        private void BirdRight_Loaded(object sender, RoutedEventArgs e)
        {
           Storyboard_BirdFlies.Begin();
        }
        #endregion
    }
}
