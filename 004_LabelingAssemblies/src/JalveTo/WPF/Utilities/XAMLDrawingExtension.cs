/*
 * Parses the Xaml string into an element and returns it as a DrawingImage through XamlToDrawing,
 * scaled when Size is set.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace JalveTo.WPF.Utilities;

public class XamlDrawingExtension : MarkupExtension
{
  public string Xaml { get; set; }
  public Nullable<Size> Size { get; set; }

  public override object ProvideValue(IServiceProvider serviceProvider)
  {
    var xaml = (FrameworkElement)XamlReader.Parse(Xaml);
    return ImagingExtensions.XamlToDrawing(xaml, Size);
  }
}
