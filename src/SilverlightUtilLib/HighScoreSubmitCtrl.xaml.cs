/*
 * Name-entry panel for the high-score control; when it loads, it selects any text already in the
 * name box so that typing replaces it, and its text-changed handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace SilverlightUtilLib
{
    public partial class HighScoreSubmitCtrl : UserControl
    {
        public HighScoreSubmitCtrl()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(HighScoreSubmitCtrl_Loaded);
        }

        void HighScoreSubmitCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            nameTextBox.Select(0, nameTextBox.Text.Length);
        }

        private void onTextChangedNameTextBox(object sender, TextChangedEventArgs e)
        {
        }
    }
}
