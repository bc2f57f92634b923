/*
 * Code-behind that builds the bull image sprite from its markup.
 */
using System.Windows.Controls;

namespace Beegger
{
    public partial class Torito_L : UserControl
    {
        public Torito_L()
        {
            InitializeComponent();
        }
    }
}
