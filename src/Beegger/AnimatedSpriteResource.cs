using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Beegger
{
    /// <summary>
    /// A sprite sheet: NumberOfTiles tiles of TileWidth x TileHeight, Columns to a row (all in one
    /// row when Columns is not set), shown at FrameRate tiles a second.
    /// </summary>
    public class AnimatedSpriteResource
    {
        public Uri Source { get; set; }
        public int TileWidth { get; set; }
        public int TileHeight { get; set; }
        public int FrameRate { get; set; }
        public bool IsLooping { get; set; }
        public int NumberOfTiles { get; set; }
        public int Columns { get; set; }
    }

    /// <summary>
    /// SpriteExtension.Sprite on an Image or ImageBrush shows the sheet and steps it through its
    /// tiles by moving the sheet behind the tile-sized window.
    /// </summary>
    public static class SpriteExtension
    {
        public static readonly DependencyProperty SpriteProperty = DependencyProperty.RegisterAttached(
            "Sprite", typeof(AnimatedSpriteResource), typeof(SpriteExtension), new PropertyMetadata(null, OnSpriteChanged));

        private static void OnSpriteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            AnimatedSpriteResource sprite = (AnimatedSpriteResource)e.NewValue;
            ImageSource sheet = new BitmapImage(sprite.Source);
            TranslateTransform tileOffset = new TranslateTransform();

            if (d is Image)
            {
                ((Image)d).Source = sheet;
                ((Image)d).RenderTransform = tileOffset;
            }
            else
            {
                ((ImageBrush)d).ImageSource = sheet;
                ((ImageBrush)d).Transform = tileOffset;
            }

            int columns = sprite.Columns > 0 ? sprite.Columns : sprite.NumberOfTiles;
            int tile = 0;
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1.0 / sprite.FrameRate);
            timer.Tick += delegate
            {
                tile++;
                if (tile == sprite.NumberOfTiles)
                {
                    if (!sprite.IsLooping)
                    {
                        timer.Stop();
                        return;
                    }
                    tile = 0;
                }
                tileOffset.X = -(tile % columns) * sprite.TileWidth;
                tileOffset.Y = -(tile / columns) * sprite.TileHeight;
            };
            timer.Start();
        }
    }
}

namespace ComicSans
{
    /// <summary>
    /// Which typeface of the embedded Comic Sans font a text element uses.
    /// </summary>
    public static class TypefaceIndex
    {
        public static readonly DependencyProperty IndexProperty = DependencyProperty.RegisterAttached(
            "Index", typeof(int), typeof(TypefaceIndex), new PropertyMetadata(0));
    }
}
