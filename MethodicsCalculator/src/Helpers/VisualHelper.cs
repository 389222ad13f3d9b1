/*
 * Searches a WPF visual tree depth-first for the first element of type T whose Tag equals a given
 * VisualTag, and returns null when none matches.
 */
using System.Windows;
using System.Windows.Media;

namespace MethodicsCalculator.Helpers
{
    public static class VisualHelper
    {
        /// <summary>
        /// Finds the element of the visual tree whose Tag equals the tag
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject parent, VisualTag tag) where T : FrameworkElement
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T element = child as T;
                if (element != null && tag.Equals(element.Tag)) return element;

                // Each child's subtree is searched before the next sibling, so the first match in
                // pre-order wins.
                element = GetVisualChild<T>(child, tag);
                if (element != null) return element;
            }
            return null;
        }
    }
}
