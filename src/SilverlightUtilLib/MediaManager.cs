/*
 * Keeps named sounds, each a MediaElement added to a container panel and wrapped in a
 * SuperMediaElement. GameManager.init sets Instance for its canvas, so registering or looking up
 * sounds needs init first. Mute applies to every registered element and to each one added later.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace SilverlightUtilLib
{
    /// <summary>
    /// Sounds by name. Each is a MediaElement in the game's canvas, so that it can play.
    /// </summary>
    public class MediaManager
    {
        public static MediaManager Instance { get; internal set; }

        private Panel m_container;
        private Dictionary<string, SuperMediaElement> m_mediaElements = new Dictionary<string, SuperMediaElement>();
        private bool m_mute;

        internal MediaManager(Panel container)
        {
            m_container = container;
        }

        public bool Mute
        {
            get
            {
                return m_mute;
            }
            set
            {
                m_mute = value;
                foreach (SuperMediaElement sme in m_mediaElements.Values)
                {
                    sme.ME.IsMuted = value;
                }
            }
        }

        public SuperMediaElement this[string name]
        {
            get { return getMediaElement(name); }
        }

        public SuperMediaElement getMediaElement(string name)
        {
            SuperMediaElement sme;
            // An unknown name gives null rather than throwing, so callers must check.
            return m_mediaElements.TryGetValue(name, out sme) ? sme : null;
        }

        /// <summary>
        /// Registers a sound under a name, replacing any sound registered under it before.
        /// </summary>
        public void addMediaElement(string name, string uri)
        {
            SuperMediaElement old = getMediaElement(name);
            if (old != null)
            {
                // The old element leaves the container, so a replaced sound isn't left behind in
                // the canvas.
                m_container.Children.Remove(old.ME);
            }

            MediaElement me = new MediaElement();
            me.Name = name;
            // With AutoPlay off, nothing sounds until Play is called.
            me.AutoPlay = false;
            me.IsMuted = m_mute;
            m_container.Children.Add(me);
            // The uri must be relative; an absolute one makes the Uri constructor throw.
            me.Source = new Uri(uri, UriKind.Relative);
            m_mediaElements[name] = new SuperMediaElement(me);
        }
    }

    public class SuperMediaElement
    {
        public SuperMediaElement(MediaElement me)
        {
            ME = me;
        }

        public MediaElement ME { get; private set; }

        public void Play()
        {
            ME.Play();
        }

        public void Stop()
        {
            ME.Stop();
        }
    }
}
