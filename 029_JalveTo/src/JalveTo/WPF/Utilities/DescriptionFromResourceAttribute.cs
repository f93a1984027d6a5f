/*
 * A DescriptionAttribute whose text comes from a resource key. The ResourceManager for the given
 * resource type is created lazily, the first time Description is read with a non-empty key.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace JalveTo.WPF.Utilities
{
    [Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
    public class DescriptionFromResourceAttribute : DescriptionAttribute
    {
        private readonly Lazy<ResourceManager> _resources;
        public string DescriptionKey { get; set; }

        public override string Description
        {
            get
            {

                // A null or empty key is returned unchanged, and the ResourceManager is never
                // built for it.
                if (string.IsNullOrEmpty(DescriptionKey))
                {
                    return DescriptionKey;
                }
                // Looks the key up for the current UI culture; ResourceManager.GetString returns
                // null when the key is not present.
                return _resources.Value.GetString(DescriptionKey);
            }
        }

        /// <summary>
        /// With this constructor, Description stays empty until DescriptionKey is assigned.
        /// </summary>
        public DescriptionFromResourceAttribute(Type resources)
            : this(resources, string.Empty)
        {

        }

        public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
        {
            _resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));

            DescriptionKey = descriptionKey;
        }
    }
}
