using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace JalveTo.WPF.Utilities
{
  public static class DependencyObjectExtensions
  {
    /// <summary>
    /// Reads a non-public WPF property by reflection, so the lookup runs once per type load rather
    /// than on every step of the walk.
    /// </summary>
    private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>
    /// Enumerates the parents of a dependency object through the logical, visual and inheritance trees.
    /// </summary>
    public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
    {
        // Each parent is yielded before the next step, so the last item yielded is always null
        // once no tree gives a further parent.
        while (child != null)
        {
            DependencyObject parent = LogicalTreeHelper.GetParent(child);
            if (parent == null)
            {
                // The visual tree is only asked for a Visual or Visual3D, and only when no logical
                // parent exists, so the logical tree wins wherever both are set.
                if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                    parent = VisualTreeHelper.GetParent(child);

                if (parent == null && child is ContentElement)
                    parent = ContentOperations.GetParent(child as ContentElement);

                // Inheritance context is the last resort and covers objects such as Freezables
                // that sit in neither tree.
                if (parent == null)
                    parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
            }

            child = parent;
            yield return parent;
        }
    }
  }
}
