/*
 * Lays out six flower goals 200 pixels apart, with dividers and a bee image and shadow above each.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Ink;

namespace Beegger
{
    public partial class FlowerGoals : UserControl
    {
        public FlowerGoals()
        {
            InitializeComponent();
        }
    }
}
