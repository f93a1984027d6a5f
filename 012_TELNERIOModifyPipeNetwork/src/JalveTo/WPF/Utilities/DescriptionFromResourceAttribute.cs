using System;
using System.ComponentModel;
using System.Resources;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    /// Use this to get a descritption from a resource file
    /// </summary>
    [Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
    public class DescriptionFromResourceAttribute : DescriptionAttribute
    {
        private readonly Lazy<ResourceManager> _resources;

        /// <summary>
        /// Gets or sets the description key.
        /// </summary>
        public string DescriptionKey { get; set; }

        /// <summary>
        /// Gets the description for the sub
        /// </summary>
        /// <value>The description stored in this attribute.</value>
        public override string Description
        {
            // An empty or null key is returned as is, without querying resources. A missing key in
            // the resource file gives null from GetString.
            get
            {
                if (string.IsNullOrEmpty(DescriptionKey))
                    return DescriptionKey;

                return _resources.Value.GetString(DescriptionKey);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionFromResourceAttribute"/> class.
        /// </summary>
        public DescriptionFromResourceAttribute(Type resources)
            : this(resources, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionFromResourceAttribute"/> class.
        /// </summary>
        public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
        {
            // The ResourceManager is built on first use of Description, not when the attribute is
            // constructed.
            _resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));
            DescriptionKey = descriptionKey;
        }
    }
}
