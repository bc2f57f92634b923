/*
 * Shows a small paper plane that loops back and forth and tumbles once it is loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Beegger
{
    public partial class PaperplaneRight : UserControl
    {
        public PaperplaneRight()
        {
            InitializeComponent();
        }

        private void OnloadPlaneMoves(object sender, RoutedEventArgs e)
        {
            // X runs to 700 and back, Y runs to 100 and back starting half a second in, and the
            // plane spins a full turn each second.
            Storyboard_PlaneMove.Begin();
        }
    }
}
