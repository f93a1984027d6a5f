/*
 * Walks from an element toward the root, yielding one ancestor per step. At each step it tries the
 * logical parent first, then the visual parent, then the content parent, and last the inheritance
 * context. This lets elements that are outside the logical tree still reach an ancestor.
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
        /// This is looked up once and cached. InheritanceContext is non-public, so it can only be
        /// read through reflection.
        /// </summary>
        private static readonly PropertyInfo InheritanceContextProp =
            typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.Instance |
                BindingFlags.NonPublic);

        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            while (child != null)
            {
                DependencyObject parent = LogicalTreeHelper.GetParent(child);
                if (parent == null)
                {
                    // VisualTreeHelper.GetParent only accepts a Visual or Visual3D, which is why
                    // the type is tested first.
                    if (child is Visual || child is System.Windows.Media.Media3D.Visual3D) parent = VisualTreeHelper.GetParent(child);
                    if (parent == null && child is ContentElement) parent = ContentOperations.GetParent((ContentElement)child);
                    if (parent == null) parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                }
                child = parent;
                // The parent is yielded before the loop test, so the sequence always ends with one
                // null item once no route finds a parent.
                yield return parent;
            }
        }
    }
}
