/*
 * Shows one page at a time on a root panel. setActivePage hides every current child and then adds
 * the page. Buttons are hidden by shrinking them rather than collapsing them, and their size and
 * z-order are saved first. removePage takes the page out, restores the saved buttons and shows
 * everything else. The two calls must alternate, because a second setActivePage would save the
 * buttons' zero sizes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using FarseerGames.FarseerPhysics.Mathematics;

public class PageManager
{
    private Panel m_rootPanel;
    private Dictionary<UIElement, UIElementState> m_uiElementStateMap;

    public PageManager(Panel rootPanel)
    {
        m_rootPanel = rootPanel;
        m_uiElementStateMap = new Dictionary<UIElement, UIElementState>();
    }

    /// <summary>
    /// Compares exact runtime types, so subclasses do not match. Returns the first match in child
    /// order, or null.
    /// </summary>
    public UIElement findElementByType(Type ctrlType)
    {
        foreach (UIElement element in m_rootPanel.Children)
        {
            if(element.GetType() == ctrlType)
            {
                return element;
            }
        }
        return null;
    }

    public void setActivePage(UserControl ctrl)
    {
        foreach (UIElement element in m_rootPanel.Children)
        {
            if (element.GetType() != typeof(Button))
            {
                element.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Saves the button's state for removePage. For example, a 120x40 button at z-index
                // 2 is recorded and then set to 0x0 at -1.
                m_uiElementStateMap[element] = new UIElementState();
                m_uiElementStateMap[element].Size = new Vector2(
                    (float)((Button)element).Width, 
                    (float)((Button)element).Height);
                m_uiElementStateMap[element].ZIndex = (int) ((Button)element).GetValue(Canvas.ZIndexProperty);

                ((Button)element).Width = 0;
                ((Button)element).Height = 0;
                ((Button)element).SetValue(Canvas.ZIndexProperty, -1);
            }
        }

        m_rootPanel.Children.Add(ctrl);
    }

    public void removePage(UserControl ctrl)
    {
        // The page is removed first so the loop below does not make it visible again.
        m_rootPanel.Children.Remove(ctrl);

        foreach (UIElement element in m_rootPanel.Children)
        {
            if(element.GetType() != typeof(Button))
            {
                element.Visibility = Visibility.Visible;
            }
            else
            {
                UIElementState elementState;
                if(m_uiElementStateMap.TryGetValue(element, out elementState))
                {
                    ((Button)element).Width = elementState.Size.X;
                    ((Button)element).Height = elementState.Size.Y;
                    ((Button)element).SetValue(Canvas.ZIndexProperty, elementState.ZIndex);
                }
                else
                {
                    // A button with no saved state, such as one added while the page was shown, is
                    // only made visible.
                    element.Visibility = Visibility.Visible;
                }
            }
        }
        // Clearing the map limits the saved state to one show/remove pair.
        m_uiElementStateMap.Clear();
    }

    private class UIElementState
    {
        public Vector2 Size;
        public int ZIndex;
    }
}
