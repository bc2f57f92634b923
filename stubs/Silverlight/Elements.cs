/*
 * Stand-in for Silverlight's element tree: the elements and members the game uses. Nothing is
 * measured or drawn; the tree, names, visibility and events are real, and PluginHost drives them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; internal set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1.0;
        public bool IsHitTestVisible { get; set; } = true;
        public Transform RenderTransform { get; set; }

        internal UIElement VisualParent { get; set; }

        internal virtual IEnumerable<UIElement> VisualChildren
        {
            get { return Enumerable.Empty<UIElement>(); }
        }

        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event RoutedEventHandler LostFocus;

        /// <summary>
        /// Handlers run on this element only. Unlike Silverlight, MouseLeftButtonDown and
        /// MouseLeftButtonUp do not bubble to VisualParent, and Handled is never read. An unknown
        /// eventName raises nothing.
        /// </summary>
        internal void RaiseMouse(string eventName)
        {
            var args = new MouseButtonEventArgs { OriginalSource = this };
            switch (eventName)
            {
                case "down": MouseLeftButtonDown?.Invoke(this, args); break;
                case "up": MouseLeftButtonUp?.Invoke(this, args); break;
                case "enter": MouseEnter?.Invoke(this, args); break;
                case "leave": MouseLeave?.Invoke(this, args); break;
            }
        }

        /// <summary>
        /// KeyDown and KeyUp also stay on this element and do not bubble up the tree as they do in
        /// Silverlight.
        /// </summary>
        internal void RaiseKey(Key key, bool down)
        {
            var args = new KeyEventArgs { Key = key, OriginalSource = this };
            (down ? KeyDown : KeyUp)?.Invoke(this, args);
        }

        internal static void Attach(UIElement parent, UIElement child)
        {
            // A child that already has a parent is silently moved to the new one, where
            // Silverlight throws. A null child is skipped.
            if (child != null)
            {
                child.VisualParent = parent;
                PluginHost.Current?.OnJoined(child);
            }
        }
    }

    public class FrameworkElement : UIElement
    {
        private ResourceDictionary m_resources;

        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public object Tag { get; set; }
        public Style Style { get; set; }

        public ResourceDictionary Resources
        {
            get { return m_resources ?? (m_resources = new ResourceDictionary()); }
            set { m_resources = value; }
        }

        public DependencyObject Parent
        {
            get { return VisualParent; }
        }

        internal Dictionary<string, object> NameScope { get; set; }

        public event RoutedEventHandler Loaded;

        internal void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }

        public object FindName(string name)
        {
            for (UIElement element = this; element != null; element = element.VisualParent)
            {
                var scope = (element as FrameworkElement)?.NameScope;
                if (scope != null)
                {
                    object found;
                    return scope.TryGetValue(name, out found) ? found : null;
                }
            }
            return null;
        }
    }
}

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        /// <summary>
        /// Always reports success without moving focus, and LostFocus is never raised, unlike
        /// Silverlight.
        /// </summary>
        public bool Focus()
        {
            return true;
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        private UIElement m_content;

        public UIElement Content
        {
            get { return m_content; }
            set { m_content = value; Attach(this, value); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return m_content == null ? base.VisualChildren : new[] { m_content }; }
        }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        private object m_content;

        public object Content
        {
            get { return m_content; }
            set { m_content = value; Attach(this, value as UIElement); }
        }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return m_content is UIElement ? new[] { (UIElement)m_content } : base.VisualChildren; }
        }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void RaiseClick()
        {
            Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public class TextBox : Control
    {
        private string m_text = "";

        public string Text
        {
            get { return m_text; }
            set
            {
                m_text = value ?? "";
                SelectionStart = Math.Min(SelectionStart, m_text.Length);
                SelectionLength = 0;
                TextChanged?.Invoke(this, new TextChangedEventArgs { OriginalSource = this });
            }
        }

        public int SelectionStart { get; private set; }
        public int SelectionLength { get; private set; }

        public string SelectedText
        {
            get { return m_text.Substring(SelectionStart, SelectionLength); }
        }

        public event TextChangedEventHandler TextChanged;

        /// <summary>
        /// The start and length are stored unchecked, though Silverlight rejects negative values. A
        /// range past the end of the text makes SelectedText throw from Substring.
        /// </summary>
        public void Select(int start, int length)
        {
            SelectionStart = start;
            SelectionLength = length;
        }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class MediaElement : FrameworkElement
    {
        private Uri m_source;

        public Uri Source
        {
            get { return m_source; }
            set
            {
                m_source = value;
                CurrentState = MediaElementState.Opening;
                // Nothing is loaded. One frame later the element reports Playing or Stopped
                // according to AutoPlay and raises MediaOpened, even for a source that does not
                // exist. Play, Pause and Stop only change CurrentState, and MediaEnded is never
                // raised.
                PluginHost.Current?.NextFrame(() =>
                {
                    CurrentState = AutoPlay ? MediaElementState.Playing : MediaElementState.Stopped;
                    MediaOpened?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
                });
            }
        }

        public bool AutoPlay { get; set; } = true;
        public double Volume { get; set; } = 0.5;
        public bool IsMuted { get; set; }
        public MediaElementState CurrentState { get; private set; } = MediaElementState.Closed;

        public event RoutedEventHandler MediaOpened;
        public event RoutedEventHandler MediaEnded;

        public void Play()
        {
            CurrentState = MediaElementState.Playing;
        }

        public void Pause()
        {
            CurrentState = MediaElementState.Paused;
        }

        public void Stop()
        {
            CurrentState = MediaElementState.Stopped;
        }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement m_owner;

        internal UIElementCollection(UIElement owner)
        {
            m_owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            UIElement.Attach(m_owner, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].VisualParent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement item in this)
            {
                item.VisualParent = null;
            }
            base.ClearItems();
        }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<UIElement> VisualChildren
        {
            get { return Children; }
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), new PropertyMetadata(0.0));
        public static readonly DependencyProperty ZIndexProperty = DependencyProperty.RegisterAttached("ZIndex", typeof(int), typeof(Canvas), new PropertyMetadata(0));

        public static double GetLeft(UIElement element)
        {
            return (double)element.GetValue(LeftProperty);
        }

        public static void SetLeft(UIElement element, double length)
        {
            element.SetValue(LeftProperty, length);
        }

        public static double GetTop(UIElement element)
        {
            return (double)element.GetValue(TopProperty);
        }

        public static void SetTop(UIElement element, double length)
        {
            element.SetValue(TopProperty, length);
        }

        public static void SetZIndex(UIElement element, int value)
        {
            element.SetValue(ZIndexProperty, value);
        }
    }

    // From the SDK's System.Windows.Controls.Data assembly in Silverlight.
    public class DataGrid : Control
    {
        public IEnumerable ItemsSource { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
    }

    public class Rectangle : Shape
    {
    }

    public class Path : Shape
    {
    }
}

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
