using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;

namespace JalveTo.WPF.Utilities
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// InheritanceContext is a non-public WPF property read through reflection; it links
        /// objects such as freezables or bindings that sit in neither tree.
        /// </summary>
        static readonly PropertyInfo InheritanceContextProp =
            typeof(DependencyObject).GetProperty(
                "InheritanceContext", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Returns all the ancestor objects of a child DependencyObject.
        /// Basically a flattened out hierarchy by walking to the Parents.
        /// Uses the LogicalTree, then the VisualTree and finally the InheritanceContext
        /// to get Parents.
        /// </summary>
        /// <param name="child">DependencyObject to search..</param>
        /// <returns>IEnumerable of each ancestor DependencyObject</returns>
        public static IEnumerable<DependencyObject> GetParents(this DependencyObject child)
        {
            // Each step tries the logical tree first, then the visual tree for a Visual or Visual3D,
            // then the content parent for ContentElements, and finally the inheritance context.
            while (child != null)
            {
                DependencyObject parent = LogicalTreeHelper.GetParent(child);

                if (parent == null)
                {
                    if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
                    {
                        parent = VisualTreeHelper.GetParent(child);
                    }
                }

                if (parent == null)
                {
                    var childCE = child as ContentElement;
                    if (childCE != null)
                    {
                        parent = ContentOperations.GetParent(childCE);
                    }
                }

                if (parent == null)
                    parent = InheritanceContextProp.GetValue(child, null) as DependencyObject;

                child = parent;
                // The null parent that ends the walk is also yielded, so callers always receive
                // one null as the last item.
                yield return parent;
            }

            yield break;
        }
    }

    [Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
    public class DescriptionFromResourceAttribute : System.ComponentModel.DescriptionAttribute
    {
        private readonly System.Lazy<System.Resources.ResourceManager> _resources;

        public string DescriptionKey { get; set; }
        /// <summary>
        /// An empty or null key returns that key itself instead of querying the resource manager.
        /// </summary>
        public override string Description => string.IsNullOrEmpty(DescriptionKey) ? DescriptionKey : _resources.Value.GetString(DescriptionKey);

        public DescriptionFromResourceAttribute(Type resources)
            : this(resources, string.Empty)
        { }

        public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
        {
            // The ResourceManager is created lazily, only when Description is first read.
            _resources = new System.Lazy<System.Resources.ResourceManager>(() => new System.Resources.ResourceManager(resources));
            DescriptionKey = descriptionKey;
        }
    }
}
