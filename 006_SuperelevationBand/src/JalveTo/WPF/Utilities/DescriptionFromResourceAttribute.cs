/*
 * Supplies a component-model description read from a resource table under the key in
 * DescriptionKey. The ResourceManager is built lazily, on the first read that has a non-empty key.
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
                // A null or empty key is returned as is, and the ResourceManager is never created.
                if (string.IsNullOrEmpty(DescriptionKey)) return DescriptionKey;
                return _resources.Value.GetString(DescriptionKey);
            }
        }
        /// <summary>
        /// The key is left empty, so Description stays empty until DescriptionKey is set.
        /// </summary>
        public DescriptionFromResourceAttribute(Type resources)
            : this(resources, string.Empty)
        { }
        public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
        {
            _resources = new Lazy<ResourceManager>(() => { return new ResourceManager(resources); });
            DescriptionKey = descriptionKey;
        }
    }
}
