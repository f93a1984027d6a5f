/*
 * Wraps one enum value together with a display text. The text is resolved from the attributes on
 * its field in a fixed order: the Display Name, then the Display Description, then the
 * DescriptionAttribute, and finally the value's own text.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Resources;



namespace JalveTo.WPF.Utilities
{
    public class EnumerationMember
    {
        [Obsolete("Use Name property instead.")]
        public string Description { get; set; }
        public string Name { get; set; }
        public object Value { get; set; }

        public EnumerationMember(object enumValue, Type enumType)
        {
            // Value must belong to enumType. Each lookup finds the field named by the value's
            // text, so a value printing as Left is looked up as the field Left.
            if (!enumType.IsEnum) throw new ArgumentException(message: "enumType must be Enum", paramName: nameof(enumType));

            Value = enumValue;
            string enumValueName = enumValue.ToString();
            // following checks should be done in specific order (for #12).
            string description = TryGetDisplayName(enumValue, enumType)
                                 ?? TryGetDisplayDescription(enumValue, enumType)
                                 ?? TryGetDescription(enumValue, enumType)
                                 ?? enumValueName;

            // Description mirrors Name, so bindings to either property show the same resolved
            // text.
            Description = Name = description;
        }


        /// <summary>
        /// Only attributes placed directly on the field count, since inherit is false. The method
        /// returns null when there is none, which lets the chain fall through to the enum text.
        /// </summary>
        private static string TryGetDescription(object enumValue, Type enumType)
        {
            var memInfo = enumType.GetField(enumValue.ToString());
            var descriptionAttribute = memInfo.GetCustomAttribute<DescriptionAttribute>(false);
            return descriptionAttribute?.Description;
        }
        // [Display]提供の表示文言を取得する
        // [Display(Description=)]を使う。
        private static string TryGetDisplayDescription(object enumValue, Type enumType)
        {
            var memInfo = enumType.GetField(enumValue.ToString());
            var displayAttribute = memInfo.GetCustomAttribute<DisplayAttribute>(false);

            // GetDescription returns null when Description is unset, so the chain moves on to the
            // DescriptionAttribute.
            return displayAttribute?.GetDescription();
        }
        // [Display]提供の表示文言を取得する
        // [Display(Name=)]を使う
        private static string TryGetDisplayName(object enumValue, Type enumType)
        {
            var memInfo = enumType.GetField(enumValue.ToString());
            var displayAttribute = memInfo.GetCustomAttribute<DisplayAttribute>(false);

            return displayAttribute?.GetName();
        }



        /// <summary>
        /// Returns the raw enum text rather than Name. A control with no display path set therefore
        /// shows the enum's member name.
        /// </summary>
        public override string ToString() => Value.ToString();
    }
}
