/*
 * Wraps the Torito_R tutorial image in a 1280 by 720 grid; construction only loads that XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Beegger
{
    public partial class Torito_R : UserControl
    {
        public Torito_R()
        {
            InitializeComponent();
        }
    }
}
