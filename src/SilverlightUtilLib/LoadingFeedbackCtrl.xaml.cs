/*
 * Loading indicator that starts its storyboard when the control loads and starts it again from the
 * storyboard's Completed handler, so the animation repeats each time it finishes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SilverlightUtilLib
{
    public partial class LoadingFeedbackCtrl : UserControl
    {
        public LoadingFeedbackCtrl()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(LoadingFeedbackCtrl_Loaded);
            Storyboard_Loading.Completed += new EventHandler(Storyboard_Loading_Completed);
        }

        void LoadingFeedbackCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            Storyboard_Loading.Begin();
        }

        void Storyboard_Loading_Completed(object sender, EventArgs e)
        {
            Storyboard_Loading.Begin();
        }
    }
}
