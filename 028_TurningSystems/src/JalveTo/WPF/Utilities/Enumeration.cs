using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    ///     Разметка, позволяющая перебирать значения перечислимого типа
    /// </summary>
    public class EnumerationExtension : MarkupExtension
    {
        /// <summary>
        ///     Обёртка к перечислимому типу <see cref="System.Type" />
        /// </summary>
        private Type _enumType;

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="EnumerationExtension" />
        /// </summary>
        /// <param name="enumType">Перечислимый тип</param>
        public EnumerationExtension(Type enumType)
        {
            EnumType = enumType ?? throw new ArgumentNullException("enumType");
        }

        /// <summary>
        ///     Перечислимый тип
        /// </summary>
        public Type EnumType
        {
            get => _enumType;
            private set
            {
                // Assigning the same type again skips validation.
                if (_enumType == value)
                    return;

                // Nullable enums are accepted; the check uses the underlying type but stores the
                // type as given.
                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (!enumType.IsEnum)
                    throw new ArgumentException("Type must be an Enum.");

                _enumType = value;
            }
        }

        /// <summary>
        ///     Получить перечисление значений перечислимого типа
        /// </summary>
        /// <returns>Перечисление значений перечислимого типа</returns>
        public IEnumerable<EnumerationMember> GetEnumValues()
        {
            var enumType = Nullable.GetUnderlyingType(EnumType) ?? EnumType;
            return Enum.GetValues(enumType).Cast<object>().Select(enumValue => new EnumerationMember(
                enumValue, enumType));
        }

        /// <summary>
        ///     При переопределении в производном классе возвращает объект, который указывается
        ///     в качестве целевого значения в свойстве целевого расширения разметки..
        /// </summary>
        /// <param name="serviceProvider">Объект, который может предоставить службы расширения разметки</param>
        /// <returns>GetEnumValues()</returns>
        public override object ProvideValue(IServiceProvider serviceProvider) => GetEnumValues();
    }

    /// <summary>
    ///     Член перечислимого типа
    /// </summary>
    public class EnumerationMember
    {
        [Obsolete("Use Name property instead.")]
        public string Description { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }

        /// <summary>
        ///     Инициализирует новый экземпляр класса <see cref="EnumerationMember" />
        /// </summary>
        /// <param name="enumValue">Значение перечислимого типа</param>
        /// <param name="enumType">Перечислимый тип</param>
        // ReSharper disable once MemberCanBePrivate.Global — конструктор класса
        // экземпляр класса передаётся в методах обёртки, что вызывает срабатывание правила для
        // модификатора доступа члена.
        public EnumerationMember(object enumValue, Type enumType)
        {
            if (!enumType.IsEnum)
                throw new ArgumentException("enumType must be Enum", nameof(enumType));

            Value = enumValue;

            // Caption priority: the display name, then the display description, then the
            // Description attribute, then the member name.
            var caption = TryGetDisplayName(enumValue, enumType)
                          ?? TryGetDisplayDescription(enumValue, enumType)
                          ?? TryGetDescription(enumValue, enumType)
                          ?? enumValue.ToString();

            Name = Description = caption;
        }

        /// <summary>
        ///     Попытаться получить описание члена перечислимого типа
        /// </summary>
        /// <param name="enumValue">Значение перечислимого типа</param>
        /// <param name="enumType">Перечислимый тип</param>
        /// <returns>Описание члена перечислимого типа</returns>
        private static string TryGetDescription(object enumValue, Type enumType)
        {
            // GetField finds the member only for defined values; a combined flags value gives
            // null, and the chained call then throws.
            return enumType.GetField(enumValue.ToString())
                .GetCustomAttribute<DescriptionAttribute>(false)
                ?.Description;
        }

        /// <summary>
        ///     Попытаться получить описание члена перечислимого типа из атрибута
        ///     <see cref="DisplayAttribute" />
        /// </summary>
        /// <param name="enumValue">Значение перечислимого типа</param>
        /// <param name="enumType">Перечислимый тип</param>
        /// <returns>Описание члена перечислимого типа</returns>
        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            return enumType.GetField(enumValue.ToString())
                .GetCustomAttribute<DisplayAttribute>(false)
                ?.GetDescription();
        }

        /// <summary>
        ///     Попытаться получить название члена перечислимого типа из атрибута
        ///     <see cref="DisplayAttribute" />
        /// </summary>
        /// <param name="enumValue">Значение перечислимого типа</param>
        /// <param name="enumType">Перечислимый тип</param>
        /// <returns>Название члена перечислимого типа</returns>
        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            return enumType.GetField(enumValue.ToString())
                .GetCustomAttribute<DisplayAttribute>(false)
                ?.GetName();
        }

        public override string ToString() => Value.ToString();
    }
}
