using System;
using System.Linq;
using System.Windows.Media;

namespace System.Windows
{
    /// <summary>
    /// Contains extension methods for <see cref="FrameworkElement"/>
    /// </summary>
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// Returns the first UiElement with type of T from a child to it's 
        /// parent based on it's VisualTree
        /// </summary>
        /// <typeparam name="T">Expected Type</typeparam>
        /// <param name="element">Desire UiElement</param>
        /// <returns>Object of T</returns>
        public static T GetParent<T>(this FrameworkElement element)
            where T : FrameworkElement
        {
            if (element == null)
            {
                return null;
            }

            // The element itself counts, so a T passed in is returned unchanged.
            if (element is T)
            {
                return element as T;
            }

            // The walk ends with null at the root or at a visual parent that is not a
            // FrameworkElement.
            return GetParent<T>(VisualTreeHelper.GetParent(element) as FrameworkElement);
        }
    }
}
