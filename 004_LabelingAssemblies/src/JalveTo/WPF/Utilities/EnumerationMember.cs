using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace JalveTo.WPF.Utilities;

/// <summary>
/// Represents an enumeration that has a <see cref="DisplayAttribute"/> or <see cref="DescriptionAttribute"/> associated with each one of its values.
/// </summary>
public class EnumerationMember
{
  /// <summary>
  /// Gets or sets the enumeration value's <see cref="System.ComponentModel.DescriptionAttribute"/>
  /// value.
  /// </summary>
  /// <value>The description.</value>
  [Obsolete("Use Name property instead.")]
  public string Description { get; set; }

  /// <summary>
  /// Gets or sets the enumeration's display name from <see cref="DisplayAttribute"/> 
  /// or description from <see cref="DescriptionAttribute"/> value.
  /// </summary>
  /// <value>The name.</value>
  public string Name { get; set; }

  /// <summary>
  /// Gets or sets the enumeration's value.
  /// </summary>
  /// <value>The value.</value>
  public object Value { get; set; }

  /// <summary>
  /// Creates a new <see cref="EnumerationMember"/> instance.
  /// </summary>
  /// <param name="enumValue">Enumeration value.</param>
  /// <param name="enumType">Type of the enum (used to get the DescriptionAttribute attached to the value)</param>
  public EnumerationMember(object enumValue, Type enumType)
  {
    // Nullable enum types are rejected here, so EnumerationExtension cannot pass them through.
    if (!enumType.IsEnum)
    {
      throw new ArgumentException("enumType must be Enum", nameof(enumType));
    }

    Value = enumValue;
    // Order of precedence: Display Name, then Display Description, then Description, then the
    // value's own name. For example, a value marked [Display(Name="Left")] shows "Left".
    var description = TryGetDisplayName(enumValue, enumType)
      ?? TryGetDisplayDescription(enumValue, enumType)
      ?? TryGetDescription(enumValue, enumType)
      ?? enumValue.ToString();

    // Both properties hold the same text; Description is kept only for older bindings.
    Name = description;
    Description = description;
  }

  private static string TryGetDescription(object enumValue, Type enumType)
  {
    // Flag combinations or undefined values have no matching field, so field is null and a
    // NullReferenceException is thrown.
    var field = enumType.GetField(enumValue.ToString());
    return field.GetCustomAttribute<DescriptionAttribute>(false)?.Description;
  }

  private static string TryGetDisplayDescription(object enumValue, Type enumType)
  {
    var field = enumType.GetField(enumValue.ToString());
    return field.GetCustomAttribute<DisplayAttribute>(false)?.GetDescription();
  }

  private static string TryGetDisplayName(object enumValue, Type enumType)
  {
    var field = enumType.GetField(enumValue.ToString());
    return field.GetCustomAttribute<DisplayAttribute>(false)?.GetName();
  }

  /// <summary>
  /// Returns a <see cref="string"/> that represents the current <see cref="EnumerationMember"/>.
  /// This returns the <see cref="EnumerationMember.Value"/> as a <see cref="string"/>
  /// </summary>
  /// <returns>
  /// A <see cref="string"/> that represents the current <see cref="EnumerationMember"/>.
  /// </returns>
  public override string ToString()
  {
    // ToString gives the raw value, not the display name.
    return Value.ToString();
  }
}
