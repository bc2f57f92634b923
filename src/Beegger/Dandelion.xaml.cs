/*
 * Shows a dandelion image that sways forever once it is loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Beegger
{
    public partial class Dandelion : UserControl
    {
        public Dandelion()
        {
            InitializeComponent();
        }

        private void Dandelion_Loaded(object sender, RoutedEventArgs e)
        {
            // Rotates from 0 to 60 degrees over one second, then back.
            Storyboard_DandelionSpins.Begin();
        }
    }
}
