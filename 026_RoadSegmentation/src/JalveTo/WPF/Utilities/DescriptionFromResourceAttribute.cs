/*
 * Attribute whose description text is looked up by key in the resources named by a type, so the
 * text follows the current UI culture instead of being fixed at compile time.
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
                // With no key there is nothing to look up, so the null or empty key itself is
                // returned and the resource manager is never created.
                if (string.IsNullOrEmpty(DescriptionKey))
                {
                    return this.DescriptionKey;
                }
                else
                {
                    return _resources.Value.GetString(this.DescriptionKey)!;
                }
            }
        }

        public DescriptionFromResourceAttribute(Type resources)
            : this(resources, string.Empty)
        {
        }

        public DescriptionFromResourceAttribute(
            Type resources,
            string descriptionKey)
        {
            _resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));
            this.DescriptionKey = descriptionKey;
        }
    }
}
