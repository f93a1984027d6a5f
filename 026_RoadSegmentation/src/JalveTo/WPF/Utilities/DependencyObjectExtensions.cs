/*
 * Enumerates the ancestors of a WPF DependencyObject, one step at a time. At each step it asks
 * several parent sources in turn: the logical tree first, then the visual tree for Visual and
 * Visual3D, then the content parent of a ContentElement, and finally the non-public
 * InheritanceContext property.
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
        /// Looked up once for the whole type; the property is non-public, so it can only be reached
        /// through reflection.
        /// </summary>
        private static readonly PropertyInfo InheritanceContextProp = 
            typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance);
        
        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            while (child is not null)
            {
                DependencyObject? parent = LogicalTreeHelper.GetParent(child);

                if (parent is null)
                {
                    // DependencyObjects don't keep a reference to visual tree parent, so find visual tree parent using VisualTreeHelper
                    if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                    {
                        parent = VisualTreeHelper.GetParent(child);
                    }
                    if (parent is null && child is ContentElement contentElem)
                    {
                        parent = ContentOperations.GetParent(contentElem);
                    }
                    if (parent is null)
                    {
                        parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
                    }
                }

                yield return parent!;
                // Each parent found becomes the next child, so the walk climbs one level per
                // yielded item and ends after a step where no source gives a parent.
                child = parent;
            }
        }
    }
}
