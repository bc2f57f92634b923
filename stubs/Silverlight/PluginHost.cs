/*
 * Stand-in for the Silverlight browser plug-in: creates the Application, shows its RootVisual, keeps
 * one virtual clock (frames of 1/60 s for storyboards, timers, CompositionTarget.Rendering and
 * Loaded), runs async completions on its own thread between frames, and takes the player's clicks,
 * keys and time as typed commands. Exceptions escaping a handler go to Application.UnhandledException.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace System.Windows
{
    public class PluginHost
    {
        private readonly TextWriter m_output;
        private readonly ConcurrentQueue<Action> m_posted = new ConcurrentQueue<Action>();
        private readonly List<KeyValuePair<long, Action>> m_nextFrame = new List<KeyValuePair<long, Action>>();
        private readonly Dictionary<Storyboard, TimeSpan> m_storyboards = new Dictionary<Storyboard, TimeSpan>();
        private readonly List<DispatcherTimer> m_timers = new List<DispatcherTimer>();
        private readonly List<FrameworkElement> m_pendingLoaded = new List<FrameworkElement>();
        private long m_frame;
        private UIElement m_root;

        public PluginHost(TextWriter output)
        {
            m_output = output;
            Current = this;
            CompositionTarget.Reset();
            SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(m_posted));
        }

        public static PluginHost Current { get; private set; }

        // Sleep as long as the virtual clock advances, so that network replies can arrive.
        public bool RealTime { get; set; } = true;

        public TimeSpan Now
        {
            // Time comes only from the frame count, never the wall clock: 90 frames read as 1.5 s
            // whether or not RealTime sleeps.
            get { return TimeSpan.FromTicks(m_frame * TimeSpan.TicksPerSecond / 60); }
        }

        public UIElement Root
        {
            get { return m_root; }
        }

        // Runs the application as the plug-in does, with its output folder as the XAP root.
        public Application Start(Type applicationType)
        {
            Directory.SetCurrentDirectory(Path.GetDirectoryName(applicationType.Assembly.Location));
            Application app = null;
            Dispatch(() => app = (Application)Activator.CreateInstance(applicationType));
            Dispatch(() => app.RaiseStartup());
            FlushLoaded();
            return app;
        }

        public void Show(UIElement root)
        {
            m_root = root;
            OnJoined(root);
            FlushLoaded();
        }

        public void Run(TextReader input)
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                Execute(line);
            }
            Application.Current?.RaiseExit();
        }

        public void Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            string argument = words.Length > 1 ? words[1] : "";
            switch (words[0])
            {
                case "show":
                    m_output.Write(ShowTree());
                    break;
                case "wait":
                    Wait(int.Parse(argument));
                    break;
                case "down":
                case "up":
                    // Keys are raised on the root element only; in Silverlight they go to the
                    // focused element and bubble up, so a handler on an element below the root
                    // gets nothing here.
                    Dispatch(() => m_root.RaiseKey((Key)Enum.Parse(typeof(Key), argument, true), words[0] == "down"));
                    break;
                case "click":
                case "enter":
                case "leave":
                case "type":
                    UIElement element = Find(argument);
                    if (element == null)
                    {
                        Print("No visible, hit-testable element named " + argument);
                    }
                    else if (words[0] == "type")
                    {
                        // Sets Text in one step, with none of the per-character key events that
                        // typing raises in Silverlight.
                        Dispatch(() => ((TextBox)element).Text = words.Length > 2 ? words[2] : "");
                    }
                    else if (words[0] == "click" && element is Button)
                    {
                        // Raises Click directly, without the mouse button events that a real click
                        // on a Button goes through.
                        Dispatch(() => ((Button)element).RaiseClick());
                    }
                    else if (words[0] == "click")
                    {
                        Dispatch(() => element.RaiseMouse("down"));
                        Dispatch(() => element.RaiseMouse("up"));
                    }
                    else
                    {
                        Dispatch(() => element.RaiseMouse(words[0]));
                    }
                    break;
                default:
                    Print("Commands: show, click NAME, enter NAME, leave NAME, type NAME TEXT, down KEY, up KEY, wait MS");
                    break;
            }
            FlushLoaded();
        }

        public void Wait(int milliseconds)
        {
            // Only whole frames pass: a wait under 17 ms advances none, and 1000 ms gives 60.
            for (long frames = milliseconds * 60L / 1000; frames > 0; frames--)
            {
                Frame();
                if (RealTime)
                {
                    // Sleeps 16 ms a frame, a little under the 1/60 s that the clock advances.
                    Thread.Sleep(1000 / 60);
                }
            }
        }

        // The last element of that name in tree order that is visible and hit-testable.
        public UIElement Find(string name)
        {
            // Elements are picked by Name rather than by pointer position, so an element covered
            // by a sibling still gets the command, unlike with a real pointer.
            return Walk(m_root, true).Where(e => e.Value && (e.Key as FrameworkElement)?.Name == name).Select(e => e.Key).LastOrDefault();
        }

        public string ShowTree()
        {
            var text = new StringWriter();
            Print(text, m_root, 0);
            return text.ToString();
        }

        internal void Print(string text)
        {
            m_output.WriteLine(text);
        }

        internal void OnJoined(UIElement element)
        {
            UIElement top = element;
            while (top.VisualParent != null)
            {
                top = top.VisualParent;
            }
            if (top == m_root)
            {
                m_pendingLoaded.AddRange(Walk(element, false).Select(e => e.Key).OfType<FrameworkElement>());
            }
        }

        internal void NextFrame(Action action)
        {
            m_nextFrame.Add(new KeyValuePair<long, Action>(m_frame + 1, action));
        }

        internal void Begin(Storyboard storyboard)
        {
            m_storyboards[storyboard] = Now;
        }

        internal void StartTimer(DispatcherTimer timer)
        {
            timer.Due = Now + timer.Interval;
            if (!m_timers.Contains(timer))
            {
                m_timers.Add(timer);
            }
        }

        private void Frame()
        {
            m_frame++;
            Action posted;
            while (m_posted.TryDequeue(out posted))
            {
                Dispatch(posted);
            }
            foreach (var due in m_nextFrame.Where(a => a.Key <= m_frame).ToList())
            {
                m_nextFrame.Remove(due);
                Dispatch(due.Value);
            }
            m_timers.RemoveAll(t => !t.IsEnabled);
            foreach (DispatcherTimer timer in m_timers.Where(t => t.Due <= Now).ToList())
            {
                timer.Due = Now + timer.Interval;
                Dispatch(timer.RaiseTick);
            }
            foreach (var running in m_storyboards.ToList())
            {
                Storyboard storyboard = running.Key;
                TimeSpan? length = storyboard.NaturalLength;
                if (storyboard.State != ClockState.Active)
                {
                    m_storyboards.Remove(storyboard);
                }
                else if (length != null && running.Value < Now && running.Value + length.Value <= Now)
                {
                    m_storyboards.Remove(storyboard);
                    storyboard.State = ClockState.Filling;
                    Dispatch(storyboard.RaiseCompleted);
                }
            }
            Dispatch(() => CompositionTarget.Raise(Now));
            FlushLoaded();
        }

        private void FlushLoaded()
        {
            while (m_pendingLoaded.Count > 0)
            {
                FrameworkElement element = m_pendingLoaded[0];
                m_pendingLoaded.RemoveAt(0);
                Dispatch(element.RaiseLoaded);
            }
        }

        private void Dispatch(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                while (exception is TargetInvocationException && exception.InnerException != null)
                {
                    exception = exception.InnerException;
                }
                if (Application.Current == null || !Application.Current.RaiseUnhandledException(exception))
                {
                    Print("Unhandled exception: " + exception.Message);
                }
            }
        }

        // Pre-order walk; the flag says whether the element and all its ancestors are visible and hit-testable.
        private static IEnumerable<KeyValuePair<UIElement, bool>> Walk(UIElement element, bool active)
        {
            if (element == null)
            {
                yield break;
            }
            active = active && element.Visibility == Visibility.Visible && element.IsHitTestVisible;
            yield return new KeyValuePair<UIElement, bool>(element, active);
            foreach (UIElement child in element.VisualChildren.ToList())
            {
                foreach (var item in Walk(child, active))
                {
                    yield return item;
                }
            }
        }

        private static void Print(TextWriter text, UIElement element, int depth)
        {
            if (element == null || element.Visibility != Visibility.Visible)
            {
                return;
            }
            string line = new string(' ', depth * 2) + element.GetType().Name + " " + (element as FrameworkElement)?.Name;
            if (element.VisualParent is Canvas)
            {
                line += " @" + Canvas.GetLeft(element) + "," + Canvas.GetTop(element);
            }
            object content = (element as TextBlock)?.Text ?? (element as TextBox)?.Text ?? (element as ContentControl)?.Content as string;
            text.WriteLine(content == null ? line : line + " \"" + content + "\"");
            foreach (object row in (element as DataGrid)?.ItemsSource ?? new object[0])
            {
                text.WriteLine(new string(' ', depth * 2 + 2) + string.Join(" | ", row.GetType().GetProperties().Select(p => p.GetValue(row))));
            }
            foreach (UIElement child in element.VisualChildren)
            {
                Print(text, child, depth + 1);
            }
        }
    }
}

namespace System.Windows.Threading
{
    // Runs posted callbacks (such as WebClient completions) on the host's thread between frames.
    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<Action> m_queue;

        internal DispatcherSynchronizationContext(ConcurrentQueue<Action> queue)
        {
            m_queue = queue;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            m_queue.Enqueue(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
