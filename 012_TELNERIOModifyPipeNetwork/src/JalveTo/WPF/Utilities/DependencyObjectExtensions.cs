/*
 * Walks upward from a dependency object and yields each ancestor in turn. It prefers the logical
 * parent and falls back to the visual, content or non-public InheritanceContext parent.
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
        /// Looked up once by reflection, because InheritanceContext is not public on
        /// DependencyObject.
        /// </summary>
        private static readonly PropertyInfo InheritanceContextProp = 
            typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance);
        
        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            while (child != null)
            {
                var parent = LogicalTreeHelper.GetParent(child);
                if (parent == null)
                {
                    if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                        parent = VisualTreeHelper.GetParent(child);
                    if (parent == null && child is ContentElement)
                        parent = ContentOperations.GetParent((ContentElement) child);
                    if (parent == null)
                        parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                }

                child = parent;
                // The parent is yielded before the loop tests it, so the sequence always ends with
                // a null element.
                yield return parent;
            }
        }
    }
}
