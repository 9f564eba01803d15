using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Cyravex.Windows
{
    /// <summary>
    /// Searches up and down the element trees.
    /// </summary>
    public static class DependencyObjectHelper
    {
        /// <summary>
        /// The nearest ancestor of type T, or null. Visual parents are followed, and the logical
        /// parent where there is no visual one (content elements, popup children).
        /// </summary>
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }
            return parent as T;
        }

        /// <summary>
        /// The first visual descendant of type T, depth first, with the given Name when one is given.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName = null) where T : DependencyObject
        {
            return FindChildren<T>(parent).FirstOrDefault(child => childName == null || (child as FrameworkElement)?.Name == childName);
        }

        /// <summary>
        /// All visual descendants of type T, depth first; none for null or a non-visual parent.
        /// </summary>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (!(parent is Visual || parent is Visual3D))
            {
                yield break;
            }
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T)
                {
                    yield return (T) child;
                }
                foreach (var descendant in FindChildren<T>(child))
                {
                    yield return descendant;
                }
            }
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            var contentElement = child as ContentElement;
            if (contentElement != null)
            {
                return ContentOperations.GetParent(contentElement) ?? (contentElement as FrameworkContentElement)?.Parent;
            }
            var parent = child is Visual || child is Visual3D ? VisualTreeHelper.GetParent(child) : null;
            return parent ?? (child as FrameworkElement)?.Parent;
        }
    }
}
