using System;
using System.Windows.Browser;
using FarseerGames.FarseerPhysics.Mathematics;

namespace SilverlightUtilLib
{
    public static class Browser
    {
        public static void navigate(string url)
        {
            HtmlPage.Window.Navigate(new Uri(url));
        }
    }

    public static class MathUtil
    {
        /// <summary>
        /// Unit vector of a heading in degrees: 0 is up the screen, 90 right, 180 down.
        /// </summary>
        public static Vector2 createVectorFromAngle(float degrees)
        {
            double radians = degrees * Math.PI / 180.0;
            return new Vector2((float)Math.Sin(radians), (float)-Math.Cos(radians));
        }
    }
}
