using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace JalveTo.WPF.Utilities
{
  /// <summary>
  /// Represents an Enumeration Value
  /// </summary>
  public class EnumerationMember
  {
    /// <summary>
    /// Gets or sets the description derived from the <see cref="DisplayAttribute"/>, <see cref="DescriptionAttribute"/> or from the resource manager found on <see cref="EnumerationExtension.EnumType"/>.
    /// </summary>
    /// <value>
    /// The description.
    /// </value>
    [Obsolete("Use Name property instead.")]
    public string? Description { get; set; }

    /// <summary>
    /// Gets or sets the display name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>
    /// The value.
    /// </value>
    public object Value { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumerationMember" /> class.
    /// </summary>
    /// <param name="enumValue">The enum value.</param>
    /// <param name="enumType">The enum type.</param>
    /// <exception cref="ArgumentException">enumType must be Enum - enumType</exception>
    public EnumerationMember(object enumValue, Type enumType)
    {
      // Unlike EnumerationExtension, a nullable enum type is rejected here because IsEnum is false
      // for it.
      if (!enumType.IsEnum)
      {
        throw new ArgumentException("enumType must be Enum", nameof(enumType));
      }

      Value = enumValue;
      // Fallback order: DisplayAttribute name, then DisplayAttribute description, then
      // DescriptionAttribute, then the raw member name; the first non-null result wins.
      var description =
          TryGetDisplayName(enumValue, enumType) ??
          TryGetDisplayDescription(enumValue, enumType) ??
          TryGetDescription(enumValue, enumType) ??
          enumValue.ToString();

      // Both properties carry the same text so callers still reading the obsolete Description get
      // the display name.
      Description = Name = description;
    }

    private static string? TryGetDescription(object enumValue, Type enumType)
    {
      // GetField by the value's name returns null for a value with no named member, such as a
      // combined flag value, and then this call throws.
      return enumType.GetField(enumValue.ToString()).GetCustomAttribute<DescriptionAttribute>(false)?.Description;
    }

    private static string? TryGetDisplayDescription(object enumValue, Type enumType)
    {
      return enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false)?.GetDescription();
    }

    private static string? TryGetDisplayName(object enumValue, Type enumType)
    {
      return enumType.GetField(enumValue.ToString()).GetCustomAttribute<DisplayAttribute>(false)?.GetName();
    }

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // Returns the enum member name, not the display text held in Name.
      return Value.ToString();
    }
  }
}
