using System;
using System.ComponentModel;
using System.Resources;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    /// Obtains the description of the property to display, from a resource.
    /// </summary>
    /// <remarks>
    /// This attribute derives from <seealso cref="DescriptionAttribute"/>, and can be used anywhere a <seealso cref="DescriptionAttribute"/> is supported.
    /// </remarks>
    /// <example>
    /// The following demonstrates usage of this attribute with a Xaml <see cref="ComboBox"/> that contains an <see cref="Enum"/> source i.e. <see cref="EnumerationMember"/>.
    /// When resources are working (right click project, "Add Resource" to add an "Images.resx" file etc. and the right resource designer option) reference an existing image.
    ///
    /// Start by marking Enum properties with the attribute. In the following example it is applied to the values of an Enum.
    /// Notice how the Enum's values reference the <see cref="string"/> properties, each representative of an image resource i.e. "Resources/Images/Small16.png".
    /// The resource base name and namespace are separated by a comma when using this attribute for an Enum.
    /// <code language="cs">
    /// public enum Sizes
    /// {
    ///     [DescriptionFromResource(typeof(Images), nameof(Images.Small16))]
    ///     Small,
    ///
    ///     [DescriptionFromResource(typeof(Images), nameof(Images.Medium24))]
    ///     Medium,
    ///
    ///     [DescriptionFromResource(typeof(Images), nameof(Images.Large32))]
    ///     Large
    /// }
    /// </code>
    /// Reference the Enum property from Xaml
    /// <code language="cs">
    /// Resources
    /// {
    ///     &lt;sys:String x:Key="Medium"&gt;Medium&lt;/sys:String&gt;
    /// }
    /// </code>
    /// <code language="xml">
    /// &lt;ResourceDictionary
    ///     xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"
    ///     xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml"
    ///     xmlns:localization="clr-namespace:JalveTo.WPF.Localization;assembly=JalveTo.WPF"
    ///     xmlns:sys="clr-namespace:System;assembly=mscorlib"
    ///     xmlns:conv="clr-namespace:JalveTo.WPF.Converters"&gt;
    ///
    ///     &lt;sys:String x:Key="Medium"&gt;Medium&lt;/sys:String&gt;
    ///
    /// &lt;/ResourceDictionary&gt;
    /// </code>
    /// </example>
    [Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
    public class DescriptionFromResourceAttribute : DescriptionAttribute
    {
        /// <summary>
        /// The resource manager is created on first use, so no resources are loaded unless
        /// Description is read.
        /// </summary>
        private readonly System.Lazy<ResourceManager> _resources;

        /// <summary>
        /// Gets or sets the resource key to display.
        /// </summary>
        public string DescriptionKey { get; set; }

        /// <summary>
        /// Returns the description stored in this attribute.
        /// </summary>
        public override string Description
        {
            get
            {
                // A null or empty key is returned unchanged rather than looked up.
                if (string.IsNullOrEmpty(DescriptionKey))
                    return DescriptionKey;

                // A key missing from the resources gives null.
                return _resources.Value.GetString(DescriptionKey);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionFromResourceAttribute"/> class.
        /// </summary>
        /// <param name="resources"></param>
        public DescriptionFromResourceAttribute(Type resources) : this(resources, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DescriptionFromResourceAttribute"/> class.
        /// </summary>
        public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
        {
            _resources = new System.Lazy<ResourceManager>(() => new ResourceManager(resources));

            DescriptionKey = descriptionKey;
        }
    }
}
