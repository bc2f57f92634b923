/*
 * Shows a shrunken leaf image that rocks back and forth forever once it is loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Beegger
{
    public partial class Leaf : UserControl
    {
        public Leaf()
        {
            InitializeComponent();
        }

        private void OnloadLeafShakes(object sender, RoutedEventArgs e)
        {
            // Swings from -10 to 20 degrees every quarter second, then back.
            Storyboard_LeafShakes.Begin();
        }
    }
}
