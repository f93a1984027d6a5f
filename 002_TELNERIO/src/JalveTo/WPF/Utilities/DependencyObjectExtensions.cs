/*
 * Walks upward from a dependency object and yields each ancestor in turn, without the starting
 * object. For each step it tries the logical parent, then the visual parent, then the content
 * parent, and last the non-public inheritance context.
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
		/// InheritanceContext is non-public on DependencyObject, so it is looked up once by
		/// reflection. It is the last fallback, for objects that have no logical or visual parent.
		/// </summary>
		private static readonly PropertyInfo InheritanceContextProp = typeof(DependencyObject).GetProperty("InheritanceContext", BindingFlags.NonPublic | BindingFlags.Instance);

		public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
		{
			while (child != null)
			{
				DependencyObject dependencyObject = LogicalTreeHelper.GetParent(child);
				// The logical parent wins. Each later source is tried only when every earlier one
				// gave null.
				if (dependencyObject == null)
				{
					if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
					{
						dependencyObject = VisualTreeHelper.GetParent(child);
					}
					if (dependencyObject == null && child is ContentElement)
					{
						dependencyObject = ContentOperations.GetParent((ContentElement)(object)child);
					}
					if (dependencyObject == null)
					{
						dependencyObject = InheritanceContextProp.GetValue(child, null) as DependencyObject;
					}
				}
				child = dependencyObject;
				yield return child;
			}
		}
	}
}
