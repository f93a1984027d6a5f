/*
 * Parses the Xaml string into an element and returns it as a DrawingImage through XamlToDrawing,
 * scaled to Size when that is given.
 */
using System.Windows;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities
{
    public class XamlDrawingExtension : MarkupExtension
    {
        public Size? Size { get; set; }

        public string Xaml { get; set; }

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            return ((FrameworkElement)XamlReader.Parse(Xaml)).XamlToDrawing(Size);
        }
    }
}
