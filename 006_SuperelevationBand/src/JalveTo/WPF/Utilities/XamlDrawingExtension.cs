/*
 * Markup extension that parses a XAML string into an element and returns it as a DrawingImage,
 * optionally scaled to Size.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    public class XamlDrawingExtension : MarkupExtension
    {
        public Size? Size { get; set; }
        public string Xaml { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
         => ImagingExtensions.XamlToDrawing(XamlReader.Parse(Xaml) as FrameworkElement, Size);
    }
}
