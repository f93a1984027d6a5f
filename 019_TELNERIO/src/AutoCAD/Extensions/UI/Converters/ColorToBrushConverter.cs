/*
 * Converts an AutoCAD Color to a WPF SolidColorBrush and back by copying the alpha, red, green and
 * blue channels one to one.
 */
using Autodesk.AutoCAD.Colors;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Color = Autodesk.AutoCAD.Colors.Color;

namespace AutoCAD.Extensions.UI.Converters
{
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not an AutoCAD Color, null included, converts to null.
            if (value is Color acColor)
            {
                // Uses ColorValue, the System.Drawing form of the color, so for example
                // 255,255,0,0 becomes an opaque red brush.
                return new SolidColorBrush(System.Windows.Media.Color.FromArgb(acColor.ColorValue.A, acColor.ColorValue.R, acColor.ColorValue.G, acColor.ColorValue.B));
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is SolidColorBrush brush)
            {
                // Color.FromColor takes a System.Drawing.Color, so the brush's ARGB bytes go
                // through that type. Brushes that are not SolidColorBrush give null.
                return Color.FromColor(System.Drawing.Color.FromArgb(brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B));
            }

            return null;
        }
    }
}
