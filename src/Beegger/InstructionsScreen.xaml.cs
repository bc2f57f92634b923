/*
 * Code-behind that builds the instructions screen and its Done button from markup.
 */
using System.Windows.Controls;

namespace Beegger
{
    public partial class InstructionsScreen : UserControl
    {
        public InstructionsScreen()
        {
            InitializeComponent();
        }
    }
}
