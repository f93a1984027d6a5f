using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Resources;

namespace JalveTo.WPF.Utilities;

/// <summary>
///     Represents an attribute that uses a resource that can be localized as provide a description for an enumeration
///     value.
/// </summary>
[Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
public class DescriptionFromResourceAttribute : DescriptionAttribute
{
    #region Fields

    /// <summary>
    /// Lazy defers creating the ResourceManager until Description is first read.
    /// </summary>
    private readonly Lazy<ResourceManager> _resources;

    #endregion Fields

    #region Properties

    /// <summary>
    ///     Gets or sets the key pointing the description of the attributed enumeration value.
    /// </summary>
    public string? DescriptionKey { get; set; }

    /// <summary>
    ///     Gets the user-defined description for the attributed enumeration value.
    /// </summary>
    public override string Description
    {
        get
        {
            // With no key, the key itself (null or empty) is returned and the resource manager is
            // never created.
            if (string.IsNullOrEmpty(DescriptionKey))
                return DescriptionKey!;
            // Looked up on every read with the current UI culture. A key missing from the
            // resources gives null.
            return _resources.Value.GetString(DescriptionKey!)!;
        }
    }
    #endregion Properties

    #region Constructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="DescriptionFromResourceAttribute" /> class.
    /// </summary>
    /// <param name="resources">The resource type to use to finder the description.</param>
    public DescriptionFromResourceAttribute(Type resources)
        : this(resources, string.Empty)
    {
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="DescriptionFromResourceAttribute" /> class.
    /// </summary>
    /// <param name="resources">The resource type to use to generate the resource manager.</param>
    /// <param name="descriptionKey">The key of the description.</param>
    /// <remarks>The description will not be resolved before the first access of <see cref="Description" />.</remarks>
    public DescriptionFromResourceAttribute(Type resources, string? descriptionKey)
    {
        // The ResourceManager takes its base name and assembly from the given resource type.
        _resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));
        DescriptionKey = descriptionKey;
    }

    #endregion Constructors
}
