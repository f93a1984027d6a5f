using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;


namespace JalveTo.WPF.Utilities;

/// <summary>
///     Represents a markup extension that will iterate through the value of a <see cref="System.Enum" /> type and provide
///     them as value.
/// </summary>
public class EnumerationExtension : MarkupExtension
{
    #region Fields

    /// <summary>
    /// Stays null only until the constructor assigns it.
    /// </summary>
    private Type _enumType;

    #endregion Fields

    #region Properties

    /// <summary>
    ///     Gets or sets The enumeration type to use as a source of values.
    /// </summary>
    public Type EnumType
    {
        get => _enumType;
        private set
        {
            // Assigning the same type again skips the check.
            if (_enumType == value)
                return;
            // Nullable<T> is unwrapped before the check, so a nullable enum type passes here as
            // well as a plain one.
            if (!(Nullable.GetUnderlyingType(value) ?? value).IsEnum)
                throw new ArgumentException("Type must be an Enum.");
            _enumType = value;
        }
    }
     #endregion Properties

    #region Constructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="EnumerationExtension" /> class.
    /// </summary>
    /// <param name="enumType">The enumeration type to enumerate values from.</param>
    public EnumerationExtension(Type enumType)
    {
        // Null is rejected here with the parameter name before the setter inspects the type.
        EnumType = enumType ?? throw new ArgumentNullException(nameof(enumType));
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    ///     Returns The enumeration's value described by this extension as an instance of <see cref="IEnumerable{T}" />.
    /// </summary>
    /// <returns>
    ///     An instance of <see cref="IEnumerable{T}" /> providing the enum values with some additional meta data.
    /// </returns>
    public IEnumerable<EnumerationMember> GetEnumValues()
    {
        // The query is deferred, so every enumeration creates new EnumerationMember instances and
        // two enumerations never share member objects.
        var enumType = Nullable.GetUnderlyingType(EnumType) ?? EnumType;
        return from object enumValue in Enum.GetValues(enumType) select new EnumerationMember(enumValue, enumType);
    }

    /// <summary>
    ///     When implemented in a derived class, returns an object that is set as the value of the target property for this
    ///     markup extension.
    /// </summary>
    /// <param name="serviceProvider">
    ///     Object that can provide services for the markup extension; this parameter is not used in
    ///     the current implementation.
    /// </param>
    /// <returns>
    ///     The enumerated value described by the <see cref="EnumerationExtension" />.
    /// </returns>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        // serviceProvider is ignored. Each evaluation of the markup returns a fresh deferred
        // sequence.
        return GetEnumValues();
    }

    #endregion Methods
}

/// <summary>
///     Represents an immutable object pointing to a value and a display name for an instance of
///     <see cref="System.Enum" /> or <see cref="System.Nullable" />.
/// </summary>
public class EnumerationMember
{
    #region Properties

    /// <summary>
    ///     Gets or sets the user-defined description for the attributed enumeration value.
    /// </summary>
    [Obsolete("Use Name property instead.")]
    public string? Description { get; set; }

    /// <summary>
    ///     Gets or sets the user-defined description for the attributed enumeration value.
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    ///     Gets a value used to refere to an instance of <see cref="System.Enum" /> or <see cref="System.Nullable" />.
    /// </summary>
    public object Value { get; set; }
    #endregion Properties

    #region Constructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="EnumerationMember" /> class.
    /// </summary>
    /// <param name="enumValue">The instance of <see cref="System.Enum" /> or <see cref="System.Nullable" /> to use as a value.</param>
    /// <param name="enumType">The enumeration type to browse the value from.</param>
    /// <exception cref="ArgumentException"></exception>
    public EnumerationMember(object enumValue, Type enumType)
    {
        // Only a plain enum type passes here. A Nullable<T> type is not an enum and throws.
        if (!enumType.IsEnum)
            throw new ArgumentException("enumType must be Enum", nameof(enumType));
        Value = enumValue;
        // Display text precedence: Display Name, then Display Description, then Description, then
        // ToString. A combined flags value such as "Read, Write" has no matching field, so every
        // lookup gives null and the ToString text is used.
        var description = TryGetDisplayName(enumValue, enumType)
                          ?? TryGetDisplayDescription(enumValue, enumType)
                          ?? TryGetDescription(enumValue, enumType)
                          ?? enumValue.ToString()!;
        // Name and Description always carry the same text.
        var name = description;
        Description = description;
        Name = name;
    }
    #endregion Constructors

    #region Methods

    /// <summary>
    /// GetCustomAttribute&lt;T&gt; also matches derived attributes, so
    /// DescriptionFromResourceAttribute is found here.
    /// </summary>
    private static string? TryGetDescription(object enumValue, Type enumType)
    {
        var descriptionAttribute = enumType.GetField(enumValue.ToString()!)
            ?.GetCustomAttribute<DescriptionAttribute>(false);
        return descriptionAttribute?.Description;
    }

    private static string? TryGetDisplayDescription(object enumValue, Type enumType)
    {
        var attribute = enumType.GetField(enumValue.ToString() !)
            ?.GetCustomAttribute<DisplayAttribute>(false);
        return attribute?.GetDescription();
    }

    private static string? TryGetDisplayName(object enumValue, Type enumType)
    {
        var attribute = enumType.GetField(enumValue.ToString() !)
            ?.GetCustomAttribute<DisplayAttribute>(false);
        // When the DisplayAttribute names a ResourceType, GetName returns the localized string.
        return attribute?.GetName();
    }

    /// <summary>
    ///     Returns a display text of this object instance, generaly for a combobox item.
    /// </summary>
    /// <returns>
    ///     A string that represents the current object by providing the instance of
    ///     <see cref="System.Enum" /> or <see cref="System.Nullable" />.
    /// </returns>
    public override string ToString()
    {
        // Returns the raw enum name, not Name, so an item shown without a display member path
        // shows the code name.
        return Value.ToString() !;
    }

    #endregion Methods
}
