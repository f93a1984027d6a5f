using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace JalveTo.WPF.Utilities
{
    public static class DependencyObjectExtensions
    {
        private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty(
            @"InheritanceContext", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Return a list of all of the logical parents for a child
        /// </summary>
        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            // Climbs until no parent is found; the last value yielded is always null.
            while (child != null)
            {
                // The logical parent is tried first, then the visual parent, then the content
                // parent, then InheritanceContext, and the first one that is not null is used.
                DependencyObject parent = LogicalTreeHelper.GetParent(child);
                if (parent == null)
                {
                    // In case it is not contained in the LogicalTreeHelper.Parent, check other
                    // things, like VisualParent, Parent, ...
                    if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                    {
                        parent = VisualTreeHelper.GetParent(child);
                    }
                    if (parent == null && child is ContentElement)
                    {
                        parent = ContentOperations.GetParent(child as ContentElement);
                    }
                    if (parent == null)
                    {
                        // Try the InheritanceContext because in theory it goes against the rule that the Logical parent listens to change in the InheritanceContext
                        parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                    }
                }
                child = parent;
                yield return parent;
            }
        }
    }
}
