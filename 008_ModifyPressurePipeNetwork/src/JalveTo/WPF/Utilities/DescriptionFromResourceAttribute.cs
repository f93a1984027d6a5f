using System;
using System.ComponentModel;
using System.Resources;

namespace JalveTo.WPF.Utilities
{
  /// <summary>
  ///  DescriptionAttribute that gets the description from a resource
  /// </summary>
  [Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
  public class DescriptionFromResourceAttribute : DescriptionAttribute
  {
    /// <summary>
    /// Lazy delays building the ResourceManager until a description is first read, so attribute
    /// construction during reflection stays cheap.
    /// </summary>
    private readonly Lazy<ResourceManager> _resources;

    /// <summary>
    /// Gets or sets the resource key for the description of the attribute.
    /// </summary>
    public string DescriptionKey { get; set; }

    /// <summary>
    /// Gets the description stored in this attribute.
    /// </summary>
    /// <returns>
    /// The description stored in this attribute.
    /// </returns>
    public override string Description
    {
      get
      {
        // If the DescriptionKey is null the DescriptionAttribute will return an empty string
        if (string.IsNullOrEmpty(DescriptionKey))
        {
          // Returns the key itself, so a null key yields null and an empty key yields an empty
          // string, without touching the resource manager.
          return DescriptionKey;
        }

        // Looks up with the current UI culture; a key missing from the resources gives null rather
        // than an exception.
        return _resources.Value.GetString(DescriptionKey);
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DescriptionFromResourceAttribute"/> class.
    /// </summary>
    /// <param name="resources">A resource type that contains the resource manager for the enum.</param>
    public DescriptionFromResourceAttribute(Type resources)
        : this(resources, string.Empty)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DescriptionFromResourceAttribute"/> class.
    /// </summary>
    /// <param name="resources">A resource type that contains the resource manager for the enum.</param>
    ///  <param name="descriptionKey">The description key.</param>
    public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
    {
      // The resource type is captured by the lambda and resolved only when Value is first read.
      _resources = new Lazy<ResourceManager>(() => new ResourceManager(resources));
      DescriptionKey = descriptionKey;
    }
  }
}
