using System;
using System.Windows.Media;

namespace SilverlightUtilLib
{
    /// <summary>
    /// Calls its update handlers once a frame, from CompositionTarget.Rendering, with the time
    /// elapsed since the previous frame.
    /// </summary>
    public class GameLoop
    {
        public delegate void UpdateDelegate(TimeSpan elapsed);

        public event UpdateDelegate Update;

        private TimeSpan? m_lastRenderingTime;

        public void Start()
        {
            CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);
        }

        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            TimeSpan renderingTime = ((RenderingEventArgs)e).RenderingTime;
            TimeSpan elapsed = renderingTime - (m_lastRenderingTime ?? renderingTime);
            m_lastRenderingTime = renderingTime;

            if (Update != null)
            {
                Update(elapsed);
            }
        }
    }
}
