/*
 * A Description attribute whose text is looked up by key in a resource set. The ResourceManager is
 * built from the given resource type only on the first read of Description, through the Lazy
 * wrapper.
 */
using System.ComponentModel;

using System.Resources;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    /// Custom implementation for the Component Model Description attribute that supports resource localization
    /// </summary>
    [System.Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
    public class DescriptionFromResourceAttribute : DescriptionAttribute
    {
        private readonly System.Lazy<ResourceManager> _resources;

        public string DescriptionKey { get; set; }

        /// <summary>
        /// A null or empty key is returned as is, without touching resources. Otherwise GetString
        /// uses the current UI culture and gives null for a key that is not in the resources.
        /// </summary>
        public override string Description => string.IsNullOrEmpty(DescriptionKey) ? DescriptionKey : _resources.Value.GetString(DescriptionKey);

        /// <summary>
        /// With this constructor Description stays empty until DescriptionKey is set.
        /// </summary>
        public DescriptionFromResourceAttribute(System.Type resources) : this(resources, string.Empty)
        {
        }

        public DescriptionFromResourceAttribute(System.Type resources, string descriptionKey)
        {
            _resources = new System.Lazy<ResourceManager>(() => new ResourceManager(resources));
            DescriptionKey = descriptionKey;
        }
    }
}
