/*
 * Stand-in for Silverlight's storyboards, visual states and DispatcherTimer. Storyboards keep time
 * on PluginHost's virtual clock: they are active for their animations' natural length and then
 * raise Completed; no animated value is applied, since nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace System.Windows
{
    public struct Duration
    {
        private readonly TimeSpan? m_timeSpan;
        private readonly bool m_forever;

        public Duration(TimeSpan timeSpan)
        {
            m_timeSpan = timeSpan;
            m_forever = false;
        }

        private Duration(bool forever)
        {
            m_timeSpan = null;
            m_forever = forever;
        }

        public static Duration Automatic
        {
            get { return new Duration(false); }
        }

        public static Duration Forever
        {
            get { return new Duration(true); }
        }

        public bool HasTimeSpan
        {
            get { return m_timeSpan.HasValue; }
        }

        public TimeSpan TimeSpan
        {
            get { return m_timeSpan.Value; }
        }

        internal bool IsForever
        {
            get { return m_forever; }
        }

        public static Duration Parse(string text)
        {
            return text == "Automatic" ? Automatic : text == "Forever" ? Forever : new Duration(TimeSpan.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    public class VisualStateManager
    {
        private static readonly DependencyProperty VisualStateGroupsProperty = DependencyProperty.RegisterAttached("VisualStateGroups", typeof(List<VisualStateGroup>), typeof(VisualStateManager), null);

        public static List<VisualStateGroup> GetVisualStateGroups(FrameworkElement obj)
        {
            var groups = (List<VisualStateGroup>)obj.GetValue(VisualStateGroupsProperty);
            if (groups == null)
            {
                groups = new List<VisualStateGroup>();
                obj.SetValue(VisualStateGroupsProperty, groups);
            }
            return groups;
        }

        /// <summary>
        /// Only a UserControl's Content is searched for state groups, and useTransitions is
        /// ignored: the new state's storyboard begins at once, with no VisualTransition. Going to
        /// the state that is already current restarts its storyboard here, whereas Silverlight
        /// leaves it running and just returns true.
        /// </summary>
        public static bool GoToState(Control control, string stateName, bool useTransitions)
        {
            var root = (control as UserControl)?.Content as FrameworkElement;
            if (root == null)
            {
                return false;
            }
            foreach (VisualStateGroup group in GetVisualStateGroups(root))
            {
                VisualState state = group.States.FirstOrDefault(s => s.Name == stateName);
                if (state != null)
                {
                    group.CurrentState?.Storyboard?.Stop();
                    group.CurrentState = state;
                    state.Storyboard?.Begin();
                    return true;
                }
            }
            return false;
        }
    }

    [ContentProperty("States")]
    public class VisualStateGroup : DependencyObject
    {
        public string Name { get; set; }
        public List<VisualState> States { get; } = new List<VisualState>();
        public VisualState CurrentState { get; internal set; }
    }

    [ContentProperty("Storyboard")]
    public class VisualState : DependencyObject
    {
        public string Name { get; set; }
        public Storyboard Storyboard { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public enum ClockState { Active, Filling, Stopped }

    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime { TimeSpan = timeSpan };
        }

        public static KeyTime Parse(string text)
        {
            return FromTimeSpan(TimeSpan.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    public struct RepeatBehavior
    {
        public double Count { get; private set; }

        public static RepeatBehavior Forever
        {
            get { return new RepeatBehavior { Count = double.PositiveInfinity }; }
        }

        /// <summary>
        /// Only "Forever" and the count form are read, so "3x" gives a Count of 3. The time-span
        /// form that Silverlight also accepts, such as "0:0:5", makes double.Parse throw here.
        /// </summary>
        public static RepeatBehavior Parse(string text)
        {
            return text == "Forever" ? Forever : new RepeatBehavior { Count = double.Parse(text.TrimEnd('x'), CultureInfo.InvariantCulture) };
        }
    }

    public abstract class Timeline : DependencyObject
    {
        public TimeSpan? BeginTime { get; set; } = TimeSpan.Zero;
        public Duration Duration { get; set; } = Duration.Automatic;
        public bool AutoReverse { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; } = new RepeatBehavior();

        internal virtual TimeSpan SimpleLength
        {
            get { return Duration.HasTimeSpan ? Duration.TimeSpan : TimeSpan.FromSeconds(1); }
        }

        // Begin time plus the natural length; null for a timeline that never ends.
        internal TimeSpan? Length
        {
            get
            {
                double count = RepeatBehavior.Count == 0 ? 1 : RepeatBehavior.Count;
                if (Duration.IsForever || double.IsPositiveInfinity(count))
                {
                    return null;
                }
                return (BeginTime ?? TimeSpan.Zero) + SimpleLength * (AutoReverse ? 2 : 1) * count;
            }
        }
    }

    /// <summary>
    /// Carries no From, To, By or target, so it changes no value, and its length comes only from
    /// Duration, which is one second when Automatic.
    /// </summary>
    public class DoubleAnimation : Timeline
    {
    }

    public class KeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
    }

    public class DoubleKeyFrame : KeyFrame
    {
        public double Value { get; set; }
    }

    public class SplineDoubleKeyFrame : DoubleKeyFrame
    {
    }

    public class ObjectKeyFrame : KeyFrame
    {
        public object Value { get; set; }
    }

    public class DiscreteObjectKeyFrame : ObjectKeyFrame
    {
    }

    // Runs until its last key frame.
    [ContentProperty("KeyFrames")]
    public class KeyFrameAnimation<TKeyFrame> : Timeline where TKeyFrame : KeyFrame
    {
        public List<TKeyFrame> KeyFrames { get; } = new List<TKeyFrame>();

        internal override TimeSpan SimpleLength
        {
            get { return Duration.HasTimeSpan ? Duration.TimeSpan : KeyFrames.Select(f => f.KeyTime.TimeSpan).DefaultIfEmpty().Max(); }
        }
    }

    public class DoubleAnimationUsingKeyFrames : KeyFrameAnimation<DoubleKeyFrame>
    {
    }

    public class ObjectAnimationUsingKeyFrames : KeyFrameAnimation<ObjectKeyFrame>
    {
    }

    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new List<Timeline>();

        internal ClockState State { get; set; } = ClockState.Stopped;

        public event EventHandler Completed;

        internal void RaiseCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        public void Begin()
        {
            State = ClockState.Active;
            PluginHost.Current?.Begin(this);
        }

        public void Stop()
        {
            State = ClockState.Stopped;
        }

        public ClockState GetCurrentState()
        {
            return State;
        }

        // The longest child; null when a child never ends.
        internal TimeSpan? NaturalLength
        {
            get
            {
                TimeSpan longest = TimeSpan.Zero;
                foreach (Timeline child in Children)
                {
                    TimeSpan? length = child.Length;
                    if (length == null)
                    {
                        return null;
                    }
                    longest = length.Value > longest ? length.Value : longest;
                }
                return longest;
            }
        }
    }
}

namespace System.Windows.Threading
{
    public class DispatcherTimer
    {
        public TimeSpan Interval { get; set; }
        public bool IsEnabled { get; private set; }
        internal TimeSpan Due { get; set; }

        public event EventHandler Tick;

        internal void RaiseTick()
        {
            Tick?.Invoke(this, EventArgs.Empty);
        }

        public void Start()
        {
            IsEnabled = true;
            PluginHost.Current?.StartTimer(this);
        }

        public void Stop()
        {
            IsEnabled = false;
        }
    }
}
