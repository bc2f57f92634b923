/*
 * Wraps the Flower2Tutorial image in a 1280 by 720 grid; construction only loads that XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Beegger
{
    public partial class FlowerGoal2 : UserControl
    {
        public FlowerGoal2()
        {
            InitializeComponent();
        }
    }
}
