/*
 * Shows the BeeLives4 lives image near the top left; construction only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Beegger
{
    public partial class BeeggerLifeCtrl : UserControl
    {
        public BeeggerLifeCtrl()
        {
            InitializeComponent();
        }
    }
}
