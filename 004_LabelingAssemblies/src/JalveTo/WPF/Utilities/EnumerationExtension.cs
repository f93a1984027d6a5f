using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities;

/// <summary>
/// Provides any enumerations with descriptions from their
/// <see cref="System.ComponentModel.DescriptionAttribute"/>.
/// </summary>
public class EnumerationExtension : MarkupExtension
{
  Type _enumType;

  /// <summary>
  /// Creates a new instance of the <see cref="EnumerationExtension"/> class.
  /// </summary>
  /// <param name="enumType">Type of the Enum to provide descriptions for.</param>
  /// <exception cref="System.ArgumentNullException">enumType was null</exception>
  public EnumerationExtension(Type enumType)
  {
    EnumType = enumType ?? throw new ArgumentNullException("enumType");
  }

  /// <summary>
  /// Gets or sets the enum type that the extension will return a <see cref="System.Collections.Generic.IEnumerable&lt;EnumerationMember&gt;"/> for.
  /// </summary>
  /// <value>The enum type.</value>
  /// <exception cref="System.ArgumentException">If EnumType is not an enum.</exception>
  public Type EnumType
  {
    get { return _enumType; }
    private set
    {
      // Setting the same type again skips validation.
      if (_enumType == value)
      {
        return;
      }

      // Nullable enums such as MyEnum? are accepted: the check runs on the underlying type, and
      // the underlying type is what gets stored.
      var enumType = Nullable.GetUnderlyingType(value) ?? value;

      if (!enumType.IsEnum)
      {
        throw new ArgumentException("Type must be an Enum.");
      }

      _enumType = enumType;
    }
  }

  /// <summary>
  /// Gets the enum values with their associated description.
  /// </summary>
  /// <returns>Returns an array of <see cref="System.Object"/> from an enumeration with the
  /// <see cref="EnumerationMember"/> values.
  /// </returns>
  public IEnumerable<EnumerationMember> GetEnumValues() =>
    Enum.GetValues(EnumType)
      .Cast<object>()
      .Select(enumValue => new EnumerationMember(enumValue, EnumType));

  /// <summary>
  /// Returns an object that is set as the value of the target property for this markup extension.
  /// </summary>
  /// <param name="serviceProvider">Object that can provide services for the markup extension.</param>
  public override object ProvideValue(IServiceProvider serviceProvider) => GetEnumValues();
}
