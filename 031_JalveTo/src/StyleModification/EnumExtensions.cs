using System;
using System.ComponentModel;
using System.Reflection;

namespace StyleModification
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the DescriptionAttribute text of an enum value, or its ToString name when the
        /// member has none. T is constrained to struct only, so the enum check happens at run time.
        /// </summary>
        public static string GetDescription<T>(this T enumerationValue)
            where T : struct
        {
            Type type = enumerationValue.GetType();
            if (!type.IsEnum)
            {
                throw new ArgumentException(@"enumerationValue must be of Enum type", nameof(enumerationValue));
            }

            //Tries to find a DescriptionAttribute for a potential friendly name
            //for the enum
            MemberInfo[] memberInfo = type.GetMember(enumerationValue.ToString());

            // GetMember finds nothing for a value that matches no named member, such as a combined
            // or out-of-range number, and the name is returned.
            if (memberInfo.Length > 0)
            {
                object[] attrs = memberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs.Length > 0)
                {
                    //Pull out the description value
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }
            //If we have no description attribute, just return the ToString of the enum
            return enumerationValue.ToString();
        }
    }
}
