/*
 * Raises an element above its siblings: it reads every other child's Panel.ZIndex in its visual
 * parent Panel and sets its own to one more than the highest.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MainApplication.WindowsCommon.App
{
    /// <summary>
    /// z-order helpers for views placed in a Panel
    /// </summary>
    public static class UIElementExtensions
    {
        // raises the element's Panel.ZIndex above those of its siblings
        public static void bringToFront(this UIElement element)
        {
            Panel parentPanel = VisualTreeHelper.GetParent(element) as Panel;
            if (parentPanel == null)
            {
                return;
            }

            // int.MinValue means no sibling was seen, so a lone child keeps its ZIndex.
            int highestSiblingZIndex = int.MinValue;
            foreach (UIElement sibling in parentPanel.Children)
            {
                if (sibling != element && Panel.GetZIndex(sibling) > highestSiblingZIndex)
                {
                    highestSiblingZIndex = Panel.GetZIndex(sibling);
                }
            }

            // With siblings at 0 and 3 and the element at 1, the element becomes 4; an element
            // already at 5 stays at 5.
            if (highestSiblingZIndex != int.MinValue && Panel.GetZIndex(element) <= highestSiblingZIndex)
            {
                Panel.SetZIndex(element, highestSiblingZIndex + 1);
            }
        }
    }
}
