/*
 * Code-behind that builds a single flower image sprite from its markup.
 */
using System.Windows.Controls;

namespace Beegger
{
    public partial class FlowerGoal6 : UserControl
    {
        public FlowerGoal6()
        {
            InitializeComponent();
        }
    }
}
