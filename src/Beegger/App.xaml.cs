/*
 * Starts the Silverlight game. The constructor hooks the startup and error events and then loads
 * App.xaml. On startup, a new ThePage becomes the root visual that all screens render inside. Any
 * exception that nothing else catches is reported to the player as a message box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using FarseerGames.FarseerPhysics.Interfaces;
using FarseerGames.FarseerPhysics.Controllers;
using FarseerGames.FarseerPhysics;
using System.Windows.Resources;

namespace Beegger
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            ThePage newPage = new ThePage();
            // Silverlight lets RootVisual be assigned only once, so ThePage remains the root for
            // the application's whole lifetime.
            this.RootVisual = newPage;
        }

        // Called when the application closes
        private void Application_Exit(object sender, EventArgs e)
        {
        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // Only the exception's message text is shown. e.Handled stays false, so the runtime
            // still treats the error as unhandled.
            MessageBox.Show(e.ExceptionObject.Message);
        }

        public void setActivePage(UserControl control)
        {

        }
    }
}
