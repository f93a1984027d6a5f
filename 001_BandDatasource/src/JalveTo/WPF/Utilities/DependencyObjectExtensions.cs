/*
 * Walks upward from a WPF object and yields each ancestor in turn. At each step it tries the
 * logical parent first. Next come the visual parent for Visual or Visual3D and the content parent
 * for a ContentElement. Last is the non-public InheritanceContext, read by reflection, which can
 * reach owners outside both trees.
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
        /// Looked up once per process, then reused for every step of every walk.
        /// </summary>
        private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.Instance | BindingFlags.NonPublic);

        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            while (child != null)
            {
                DependencyObject parent = LogicalTreeHelper.GetParent(child);

                if(parent == null)
                {
                    if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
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
                }

                child = parent;
                // The final parent found is null and is still yielded before the loop stops, so
                // the sequence always ends with a null.
                yield return parent;
            }
        }
    }
}
