using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    /// Supplements <see cref="DependencyObject"/>.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The property is not public, so it is read through reflection to reach objects that have
        /// no logical, visual or content parent.
        /// </summary>
        private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Enumerates through all visual parents relative to given <paramref name="child"/>.
        /// </summary>
        /// <remarks>
        /// This extension uses a combination of extensions and native methods (i.e. <see cref="LogicalTreeHelper.GetParent(DependencyObject)"/>,
        /// <see cref="VisualTreeHelper.GetParent(DependencyObject)"/>, <see cref="ContentOperations.GetParent(ContentElement)"/>, and <see cref="PropertyInfo.GetValue(System.Object)"/>)
        /// to traverse the entire visual tree in order to enumerate through each parent.
        /// </remarks>
        /// <example>
        /// The following example enumerates through all parent objects relative to the <see cref="Button"/>
        /// in order to get the closest <see cref="ScrollViewer"/> parent.
        /// <code language="cs">
        /// var scrollViewer = button.GetParents().OfType&lt;ScrollViewer&gt;().FirstOrDefault();
        /// </code>
        /// </example>
        /// <param name="child"></param>
        /// <returns></returns>
        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            // Each step tries the logical parent first, then the visual one, then the content
            // parent, and finally the inheritance context.
            while (child != null)
            {
                var parent = LogicalTreeHelper.GetParent(child);

                if (parent is null)
                {
                    if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                        parent = VisualTreeHelper.GetParent(child);

                    if (parent is null && child is ContentElement)
                        parent = ContentOperations.GetParent((ContentElement)child);

                    if (parent is null)
                        parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                }

                // The last value yielded is null when nothing more is found, and that also ends
                // the loop.
                child = parent;

                yield return parent;
            }
        }
    }
}
