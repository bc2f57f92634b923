/*
 * Tracks held keys in a set fed by an element's KeyDown and KeyUp events. Because it is a set,
 * auto-repeat adds a key once, and one KeyUp clears it. Only keys that reach this element are
 * seen.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace SilverlightUtilLib
{
    /// <summary>
    /// Keeps which keys are held down, from an element's KeyDown and KeyUp events.
    /// </summary>
    public class KeyboardManager
    {
        private HashSet<Key> m_pressedKeys = new HashSet<Key>();

        public KeyboardManager(UIElement element)
        {
            element.KeyDown += new KeyEventHandler(element_KeyDown);
            element.KeyUp += new KeyEventHandler(element_KeyUp);
        }

        public bool IsKeyPressed(Key key)
        {
            return m_pressedKeys.Contains(key);
        }

        private void element_KeyDown(object sender, KeyEventArgs e)
        {
            m_pressedKeys.Add(e.Key);
        }

        private void element_KeyUp(object sender, KeyEventArgs e)
        {
            m_pressedKeys.Remove(e.Key);
        }
    }
}
