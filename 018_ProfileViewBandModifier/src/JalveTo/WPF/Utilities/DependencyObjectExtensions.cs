/*
 * Walks upward from a WPF object, yielding each ancestor in turn. At each step it uses the logical
 * parent when there is one. Otherwise it tries the visual parent for Visual and Visual3D objects,
 * then the content parent for ContentElement objects, and finally the framework's non-public
 * InheritanceContext. The null that ends the walk is itself yielded as the last element.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace JalveTo.WPF.Utilities
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// InheritanceContext is not public, so it is looked up once by reflection with NonPublic
        /// and Instance binding and reused on every call.
        /// </summary>
        private readonly static PropertyInfo InheritanceContextProp
            = typeof(DependencyObject).GetProperty("InheritanceContext"
                    , BindingFlags.NonPublic | BindingFlags.Instance);

        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            while(child != null)
            {
                var parent = LogicalTreeHelper.GetParent(child);
                if (parent == null)
                {
                    if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                        parent = VisualTreeHelper.GetParent(child);

                    if (parent == null && child is ContentElement)
                        parent = ContentOperations.GetParent((ContentElement)child);

                    if (parent == null)
                        parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                }

                child = parent;
                yield return parent;
            }
        }
    }
}
