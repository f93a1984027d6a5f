/*
 * Turns WPF vector content into Drawing objects. A Canvas tree is walked recursively: each nested
 * Canvas becomes a DrawingGroup and each Path becomes a GeometryDrawing. XamlToDrawing wraps the
 * result in a DrawingImage, optionally scaled to a target size. XamlDrawingExtension lets XAML
 * pass that content as a string, which is parsed when the markup is evaluated. An Icon can also be
 * turned into an ImageSource.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;

namespace JalveTo.WPF.Utilities
{
  public static class ImagingExtensions
  {
    public static DrawingGroup ToDrawingGroup(this Canvas canvas)
    {
      var group = new DrawingGroup();

      // Only Canvas and Path children are converted, in child order, and any other element is
      // skipped.
      foreach (var child in canvas.Children)
      {
        if (child is Canvas childCanvas)
        {
          group.Children.Add(childCanvas.ToDrawingGroup());
        }
        else if (child is Path path)
        {
          group.Children.Add(path.ToDrawing());
        }
      }

      return group;
    }

    public static GeometryDrawing ToDrawing(this Path path)
    {
      // Unlike the Shape overload, this one also carries the stroke over as a Pen.
      return new GeometryDrawing()
      {
        Brush = path.Fill,
        Geometry = path.Data,
        Pen = new Pen(path.Stroke, path.StrokeThickness),
      };
    }

    /// <summary>
    /// Fill and the rendered geometry are carried over, no pen; a shape not yet laid out is
    /// measured and arranged at its desired size first.
    /// </summary>
    public static GeometryDrawing ToDrawing(this Shape shape)
    {
      if (!shape.IsArrangeValid)
      {
        shape.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
        shape.Arrange(new Rect(shape.DesiredSize));
      }
      return new GeometryDrawing()
      {
        Brush = shape.Fill,
        Geometry = shape.RenderedGeometry,
      };
    }

    public static ImageSource? ToImageSource(this System.Drawing.Icon icon)
    {
      // A null icon gives null, and Int32Rect.Empty takes the whole icon bitmap.
      return icon is null ? null : Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
    }

    public static DrawingImage XamlToDrawing(this FrameworkElement xaml, Size? size = null)
    {
      DrawingGroup drawingGroup;

      switch (xaml)
      {
        case Canvas canvas: drawingGroup = canvas.ToDrawingGroup(); break;
        case Viewbox viewbox:
          switch (viewbox.Child)
          {
            case Canvas canvas:
              drawingGroup = canvas.ToDrawingGroup();
              break;
            // Path is tested before Shape because Path derives from Shape, so a Path keeps its
            // stroke; both cases return at once and ignore size.
            case Path path:
              return new DrawingImage(path.ToDrawing());
            case Shape shape:
              return new DrawingImage(shape.ToDrawing());
            default:
              throw new InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
          }// EndSwitch
          break;
        default: throw new InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");
      }// EndSwitch

      // The scale is the target size over the element's own Width and Height: a 64 by 64 element
      // with size 32 by 32 gives 0.5 on each axis.
      if (size.HasValue) drawingGroup.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);

      return new DrawingImage(drawingGroup);
    }
  }


  public class XamlDrawingExtension : MarkupExtension
  {
    public Size? Size { get; set; }

    public string Xaml { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
      // The root of the parsed XAML must be a FrameworkElement, or the cast throws; parsing runs
      // on every evaluation.
      return ((FrameworkElement)XamlReader.Parse(Xaml)).XamlToDrawing(Size);
    }
  }
}
