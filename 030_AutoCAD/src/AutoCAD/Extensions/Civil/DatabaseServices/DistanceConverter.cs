/*
 * Lets TypeDescriptor-based consumers turn a boxed double into a Distance and a Distance into a
 * double, handing every other source or destination type to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public class DistanceConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(double))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(double))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        public override object? ConvertFrom(ITypeDescriptorContext context, CultureInfo? culture, object value)
        {
            // Only an exact boxed double matches; a boxed int or a string goes to the base
            // converter.
            if (value is double)
            {
                double number = (double)value;
                Distance distance = new Distance(number);
                return distance;
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if(value is Distance)
            {
                Distance distance = (Distance)value;
                // A Distance requested as any type other than double, string included, falls
                // through to the base implementation.
                if(destinationType == typeof(double))
                {
                    return distance.Value;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
