using System;
using System.ComponentModel;
using System.Resources;

namespace JalveTo.WPF.Utilities;

/// <summary>
/// Retrieves a description of a WPF control from a resources file
/// </summary>
[Obsolete("Use System.ComponentModel.DataAnnotations.DisplayAttribute instead.")]
public class DescriptionFromResourceAttribute : DescriptionAttribute
{
  readonly Lazy<ResourceManager> _resources;

  /// <summary>
  /// Gets or sets key to retrieve description from resource file.
  /// </summary>
  /// <value>Key.</value>
  public string DescriptionKey { get; set; }

  /// <summary>
  /// Gets description from resource file or according to resource key given.
  /// </summary>
  public override string Description
  {
    get
    {
      // A null or empty key is returned as is, so the resource manager is never queried for it.
      if (string.IsNullOrEmpty(DescriptionKey))
      {
        return DescriptionKey;
      }

      // Returns null when the key is missing from the resources.
      return _resources.Value.GetString(DescriptionKey);
    }
  }

  /// <summary>
  /// Creates new instance of <see cref="DescriptionFromResourceAttribute"/>
  /// </summary>
  /// <param name="resources">Class type of resource to look at for setting descriptions.</param>
  public DescriptionFromResourceAttribute(Type resources) : this(resources, "")
  {
  }

  /// <summary>
  /// Creates new instance of <see cref="DescriptionFromResourceAttribute"/>
  /// </summary>
  /// <param name="resources">Class type of resource to look at for setting descriptions.</param>
  /// <param name="descriptionKey">Resource key for resource.</param>
  public DescriptionFromResourceAttribute(Type resources, string descriptionKey)
  {
    // The resource manager is built on first access to Description, not when the attribute is
    // constructed.
    _resources = new Lazy<ResourceManager>(() =>
    {
      return new ResourceManager(resources);
    });

    DescriptionKey = descriptionKey;
  }
}
