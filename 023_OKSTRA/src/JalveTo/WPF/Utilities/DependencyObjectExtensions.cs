/*
 * Walks upward from a WPF element across logical, visual, content and inheritance-context links,
 * yielding each ancestor lazily.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace JalveTo.WPF.Utilities
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Reads the non-public InheritanceContext through reflection. This lets objects outside
        /// both trees still reach the element that hosts them.
        /// </summary>
        private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.Instance | BindingFlags.NonPublic);

        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            while (child != null)
            {
                // Logical parent is tried first; the visual parent is asked only for
                // Visual and Visual3D, because VisualTreeHelper rejects non-visual objects.
                DependencyObject parent = LogicalTreeHelper.GetParent(child)
                                          ?? (child is Visual || child is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(child) : null)
                                          ?? (child is ContentElement ? ContentOperations.GetParent((ContentElement)child) : null)
                                          ?? InheritanceContextProp.GetValue(child, null) as DependencyObject;

                // The loop ends only after parent becomes null, so the null is yielded as the last
                // item. The starting element itself is never yielded, and callers must skip the
                // trailing null.
                child = parent;
                yield return parent;
            }
        }
    }
}
