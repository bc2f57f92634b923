/*
 * Code-behind that builds a thin, black-bordered white bar from its markup.
 */
using System.Windows.Controls;

namespace Beegger
{
    public partial class HorizontalBar : UserControl
    {
        public HorizontalBar()
        {
            InitializeComponent();
        }
    }
}
