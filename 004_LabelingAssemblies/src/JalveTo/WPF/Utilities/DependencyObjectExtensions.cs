using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace JalveTo.WPF.Utilities;

/// <summary>
/// Extension methods for use with System.Windows.Media.Visual and System.Windows.Media.Visual3D.
/// </summary>
public static class DependencyObjectExtensions
{
  private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty(
    "InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance);

  /// <summary>
  /// Returns the logical parent, inheritance context parent or visual parent of a dependency object.
  /// </summary>
  /// <remarks>
  /// This method skips types Run and InlineUIContainer when looking for the visual parent
  /// as these two types cause <see cref="VisualTreeHelper.GetParent"/> to throw an exception.
  /// </remarks>
  /// <param name="child">The dependency object.</param>
  /// <returns>
  /// The logical parent, inheritance context parent or visual parent of the dependency object;
  /// or null, if it could not be determined, at which point the whole tree was walked up to the root.
  /// </returns>
  public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
  {
    // Each parent is yielded before its own parent is looked up, so the last item yielded is null
    // once the root is reached.
    while (child != null)
    {
      var parent = LogicalTreeHelper.GetParent(child);

      if (parent == null)
      {
        // Only Visual and Visual3D are asked for a visual parent, which keeps Run and
        // InlineUIContainer away from VisualTreeHelper.
        if (child is Visual || child is Visual3D)
          parent = VisualTreeHelper.GetParent(child);

        if (parent == null && child is ContentElement)
          parent = ContentOperations.GetParent((ContentElement)child);

        // Last resort: reads WPF's non-public InheritanceContext through reflection. This covers
        // objects such as freezables that have no tree parent.
        if (parent == null)
          parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
      }

      child = parent;

      yield return parent;
    }
  }
}
