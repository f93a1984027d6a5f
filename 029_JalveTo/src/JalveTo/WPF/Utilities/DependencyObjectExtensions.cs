/*
 * Lazily walks upward from a DependencyObject and yields each ancestor in turn. For each step it
 * tries the logical parent, then the visual parent for Visual or Visual3D objects, then the
 * content parent for ContentElements, and finally the non-public InheritanceContext property read
 * by reflection.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace JalveTo.WPF.Utilities
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Looked up once per AppDomain and reused by every call to GetParents.
        /// </summary>
        private static readonly PropertyInfo InheritanceContextProp
            = typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance);

        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            while (child != null)
            {
                var parent = LogicalTreeHelper.GetParent(child);
                if (parent == null && (child is Visual || child is System.Windows.Media.Media3D.Visual3D))
                {
                    parent = VisualTreeHelper.GetParent(child);
                }
                if (parent == null && child is ContentElement)
                {
                    parent = ContentOperations.GetParent((ContentElement)child);
                }
                if (parent == null)
                {
                    parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                }
                child = parent;
                // The parent is yielded before the loop condition is checked again, so the
                // sequence always ends with one null element once no parent is found.
                yield return parent;
            }
        }
    }
}
