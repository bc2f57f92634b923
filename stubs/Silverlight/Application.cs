/*
 * Stand-in for Silverlight's Application and the small types around it: resources, styles, message
 * boxes, browser navigation, input arguments. MessageBox and navigation are printed by PluginHost.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace System.Windows
{
    public class StartupEventArgs : EventArgs
    {
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        private UIElement m_rootVisual;

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public UIElement RootVisual
        {
            get { return m_rootVisual; }
            set
            {
                if (m_rootVisual != null)
                {
                    throw new InvalidOperationException("RootVisual can be set only once.");
                }
                m_rootVisual = value;
                PluginHost.Current?.Show(value);
            }
        }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        internal void RaiseStartup()
        {
            Startup?.Invoke(this, new StartupEventArgs());
        }

        internal void RaiseExit()
        {
            Exit?.Invoke(this, EventArgs.Empty);
        }

        internal bool RaiseUnhandledException(Exception ex)
        {
            // Handlers always receive Handled false, and the result reports only whether a handler
            // is attached. Whether a handler set Handled, which Silverlight consults, is not read.
            UnhandledException?.Invoke(this, new ApplicationUnhandledExceptionEventArgs(ex, false));
            return UnhandledException != null;
        }

        // Parses the XAML embedded as "/Assembly;component/path" onto the component.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string[] parts = resourceLocator.OriginalString.TrimStart('/').Split(new[] { ";component/" }, StringSplitOptions.None);
            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == parts[0]);
            using (Stream stream = assembly.GetManifestResourceStream(parts[1]))
            {
                if (stream == null)
                {
                    throw new IOException("XAML resource not found: " + resourceLocator);
                }
                XamlLoader.Load(component, stream);
            }
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class Style
    {
        /// <summary>
        /// Style carries only TargetType and has no Setters, so assigning a style changes no
        /// property, unlike Silverlight.
        /// </summary>
        public Type TargetType { get; set; }
    }

    public enum MessageBoxResult { None, OK }

    public static class MessageBox
    {
        /// <summary>
        /// Returns OK at once without any user input, where Silverlight's modal box waits until it
        /// is closed.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            PluginHost.Current?.Print("MessageBox: " + messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Browser
{
    public class HtmlWindow
    {
        public void Navigate(Uri navigateToUri)
        {
            PluginHost.Current?.Print("Navigate: " + navigateToUri);
        }
    }

    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }
}

namespace System.Windows.Input
{
    public enum Key
    {
        /// <summary>
        /// Silverlight has more keys than this list, such as CapsLock and the digits. The numeric
        /// values here follow this order, so a number cast to Key gives other keys than in
        /// Silverlight.
        /// </summary>
        None, Back, Tab, Enter, Shift, Ctrl, Alt, Escape, Space, Left, Up, Right, Down,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public bool Handled { get; set; }
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; internal set; }
        public bool Handled { get; set; }
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}

// Namespaces that the game names only in using directives.
namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Documents
{
    public class Run
    {
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
    }
}
