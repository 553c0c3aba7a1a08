/*
 * Finds elements below a WPF element by walking its trees: the visual tree to reach the first
 * ScrollViewer, the logical tree to collect every descendant of a type. Both walks are recursive
 * and depth-first.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Torvitor.Helpers
{
    public static class UserControlHelper
    {
        /// <summary>
        /// The first ScrollViewer in the element's visual tree, or null.
        /// </summary>
        public static ScrollViewer GetScrollViewer(DependencyObject element)
        {
            // The element itself counts, so a ScrollViewer passed in is returned at once.
            if (element is ScrollViewer)
            {
                return (ScrollViewer)element;
            }

            // Children are tried in visual order, and each child's subtree is searched in full
            // before the next child, so the nearest match in that order wins.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                ScrollViewer scrollViewer = GetScrollViewer(VisualTreeHelper.GetChild(element, i));
                if (scrollViewer != null)
                {
                    return scrollViewer;
                }
            }

            return null;
        }

        /// <summary>
        /// Every logical descendant of type T.
        /// </summary>
        public static List<T> GetLogicalChildCollection<T>(this DependencyObject parent) where T : DependencyObject
        {
            var children = new List<T>();
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                var dependencyChild = child as DependencyObject;
                // LogicalTreeHelper.GetChildren can yield plain objects such as text content;
                // these have no children and are skipped.
                if (dependencyChild == null)
                {
                    continue;
                }

                // A match is added and then still searched, so nested matches follow their
                // ancestor, in depth-first order.
                if (dependencyChild is T)
                {
                    children.Add((T)dependencyChild);
                }
                children.AddRange(dependencyChild.GetLogicalChildCollection<T>());
            }
            return children;
        }
    }
}
