using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace JalveTo.WPF.Utilities;

/// <summary>
///     Contain extensions method target the dependency object class.
/// </summary>
public static class DependencyObjectExtensions
{
    #region Fields

    /// <summary>
    /// InheritanceContext is non-public, so it is read once through reflection. The null-forgiving
    /// operator assumes the framework still defines the property.
    /// </summary>
    private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty(
        "InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance)!;

    #endregion

    #region Public Methods

    /// <summary>
    ///     Enumerate the parent of this object, from the closest to the furthest.
    /// </summary>
    /// <param name="child">The object to enumerate the ancestor.</param>
    public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
    {
        // Parents are tried in order: logical parent, then visual parent (Visual or Visual3D only),
        // then content parent, then inheritance context. This also reaches objects that sit
        // outside both trees.
        while (child != null)
        {
            var parent = LogicalTreeHelper.GetParent(child);
            if (parent == null && (child is Visual || child is System.Windows.Media.Media3D.Visual3D))
                parent = VisualTreeHelper.GetParent(child);
            if (parent == null && child is ContentElement element)
                parent = ContentOperations.GetParent(element);
            if (parent == null)
                parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;
            child = parent;
            // The parent is yielded before the loop test, so the sequence ends with a null entry
            // once no parent is found.
            yield return parent!;
        }
    }

    #endregion
}
