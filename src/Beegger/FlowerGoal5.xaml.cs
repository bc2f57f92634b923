/*
 * Code-behind that builds a single flower image sprite from its markup.
 */
using System.Windows.Controls;

namespace Beegger
{
    public partial class FlowerGoal5 : UserControl
    {
        public FlowerGoal5()
        {
            InitializeComponent();
        }
    }
}
