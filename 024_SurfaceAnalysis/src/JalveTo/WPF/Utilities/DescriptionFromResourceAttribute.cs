/*
 * Gives a DescriptionAttribute whose text is read by key from a resource type, creating the
 * ResourceManager only on the first lookup. The one-argument constructor sets an empty key.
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
                // A null or empty key is returned as it is, so no ResourceManager is created for
                // it.
                return string.IsNullOrEmpty(DescriptionKey) ? DescriptionKey : _resources.Value.GetString(DescriptionKey);
            }
        }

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
