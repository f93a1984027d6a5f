using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
  /// <summary>
  /// Enumeration markup extension.
  /// </summary>
  public class EnumerationExtension : MarkupExtension
  {
    #region Private Fields

    private Type _enumType;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EnumerationExtension" /> class.
    /// </summary>
    /// <param name="enumType">The enum type to return.</param>
    public EnumerationExtension(Type enumType)
    {
      EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the type to get the values from.
    /// </summary>
    /// <exception cref="ArgumentException">Type must be an Enum.</exception>
    public Type EnumType
    {
      get => _enumType;
      private set
      {
        // Assigning the same type again is a no-op and skips validation.
        if (_enumType == value) return;

        // Nullable enum types are accepted by checking their underlying type, and the underlying
        // type is what gets stored.
        var enumType = Nullable.GetUnderlyingType(value) ?? value;
        if (enumType.IsEnum == false)
        {
          throw new ArgumentException(@"Type must be an Enum.");
        }

        _enumType = enumType;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets the members of <see cref="EnumType"/>.
    /// </summary>
    public IEnumerable<EnumerationMember> GetEnumValues()
    {
      // Each call builds fresh EnumerationMember objects, so two calls never return the same
      // instances.
      return Enum.GetValues(EnumType).Cast<object>().Select(enumValue => new EnumerationMember(enumValue, EnumType));
    }

    /// <summary>
    /// Provides the value for this extension that will be set on the object.
    /// </summary>
    /// <param name="serviceProvider">An object that can provide services for the markup extension.</param>
    /// <returns>
    /// The object value to set on the property where the extension is applied.
    /// </returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // Returns the enumeration itself, so a bound ItemsSource sees one item per enum value, in
      // the order Enum.GetValues gives.
      return this.GetEnumValues();
    }

    #endregion
  }
}
