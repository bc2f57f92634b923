/*
 * Shows a looping three-frame sleeping-bird sprite at two frames per second; construction only
 * loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Beegger.Sprites
{
    public partial class Test_Sprite : UserControl
    {
        public Test_Sprite()
        {
            InitializeComponent();
        }
    }
}
