/*
 * Code-behind that builds the level intro screen from its markup.
 */
using System.Windows.Controls;

namespace Beegger
{
    public partial class LevelScreen : UserControl
    {
        public LevelScreen()
        {
            InitializeComponent();
        }
    }
}
