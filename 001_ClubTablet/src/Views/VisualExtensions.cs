/*
 * Helper that finds the nearest ancestor of a given type in the WPF visual tree.
 */
using System.Windows;
using System.Windows.Media;

namespace ClubTablet.Views
{
    public static class VisualExtensions
    {
        /// <summary>
        /// Checks the starting element itself first, then climbs through VisualTreeHelper parents.
        /// Returns null when the root is passed without finding a match, or when the start is null.
        /// </summary>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            while (child != null)
            {
                if (child is T parent)
                {
                    return parent;
                }
                child = VisualTreeHelper.GetParent(child);
            }
            return default(T);
        }
    }
}
