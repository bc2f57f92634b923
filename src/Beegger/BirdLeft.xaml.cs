/*
 * Starts the left-hand bird's flight animation as soon as the control is loaded, by hooking the
 * Loaded event in the constructor and beginning the storyboard there.
 */
using System.Windows;
using System.Windows.Controls;
using SilverlightUtilLib;
using FarseerGames.FarseerPhysics;

namespace Beegger
{
    public partial class BirdLeft : UserControl
    {
        public BirdLeft()
        {
            InitializeComponent();

            this.Loaded += new System.Windows.RoutedEventHandler(this.BirdLeft_Loaded);

        }

        #region Event Handlers
        private void BirdLeft_Loaded(object sender, RoutedEventArgs e)
        {
            Storyboard_BirdFlies.Begin();
        }
        #endregion
    }
}
