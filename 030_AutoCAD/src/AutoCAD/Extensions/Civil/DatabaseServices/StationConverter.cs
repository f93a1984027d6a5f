/*
 * Lets TypeDescriptor-based consumers convert a boxed double into a Station and a Station into a
 * double; any other source or destination type is handed to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace AutoCAD.Extensions.Civil.DatabaseServices
{
    public class StationConverter : TypeConverter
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
            // Only an exact boxed double matches; a boxed float, an int or a string goes to the
            // base converter.
            if(value is double)
            {
                double number = (double)value;
                Station station = new Station(number);
                return station;
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if(value is Station)
            {
                Station station = (Station)value;
                // A Station requested as any type other than double, string included, falls
                // through to the base implementation.
                if(destinationType == typeof(double))
                {
                    return station.Value;
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
