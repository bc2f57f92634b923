/*
 * Hosts the paper-plane image and begins Storyboard_PlaneMove from the Loaded event wired in the
 * XAML, so the animation starts when the control appears.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Beegger;

namespace Beegger
{
    public partial class PaperplaneLeft : UserControl
    {
        public PaperplaneLeft()
        {
            InitializeComponent();
        }

        private void OnloadPlaneMoves(object sender, RoutedEventArgs e)
        {
            this.Storyboard_PlaneMove.Begin();
        }
    }
}
