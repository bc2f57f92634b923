/*
 * Stand-in for Silverlight's media types: transforms, brushes and image sources hold their values
 * and draw nothing; CompositionTarget.Rendering is raised by PluginHost once a frame.
 */
using System;
using System.Collections.Generic;
using System.Windows.Markup;

namespace System.Windows.Media
{
    public enum MediaElementState { Closed, Opening, Buffering, Playing, Paused, Stopped }

    public class Transform : DependencyObject
    {
    }

    [ContentProperty("Children")]
    public class TransformGroup : Transform
    {
        public List<Transform> Children { get; } = new List<Transform>();
    }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
    }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>
    /// Unlike Silverlight's classes, this ScaleTransform and the SkewTransform below have no
    /// ScaleX, ScaleY, AngleX or AngleY, so the loader skips those attributes.
    /// </summary>
    public class ScaleTransform : Transform
    {
    }

    public class SkewTransform : Transform
    {
    }

    public class ImageSource : DependencyObject
    {
    }

    public class Brush : DependencyObject
    {
        public Transform Transform { get; set; }
    }

    public class ImageBrush : Brush
    {
        public ImageSource ImageSource { get; set; }
    }

    public class RenderingEventArgs : EventArgs
    {
        public TimeSpan RenderingTime { get; internal set; }
    }

    public static class CompositionTarget
    {
        public static event EventHandler Rendering;

        internal static void Reset()
        {
            Rendering = null;
        }

        internal static void Raise(TimeSpan now)
        {
            Rendering?.Invoke(null, new RenderingEventArgs { RenderingTime = now });
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage : ImageSource
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}
