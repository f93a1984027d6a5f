/*
 * Turns WPF vector content (canvases of paths and shapes) into Drawing objects and DrawingImage
 * sources, and turns a System.Drawing icon into a bitmap source. XamlToDrawing picks its path from
 * the root element: a Canvas is flattened into a DrawingGroup by recursion, and a Viewbox is
 * unwrapped to its single child. When a size is asked for, the flattened group is then scaled to
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using drawing = System.Drawing;

namespace JalveTo.WPF.Utilities;

public static class ImagingExtensions
{
  public static DrawingGroup ToDrawingGroup(this Canvas canvas)
  {
    var group = new DrawingGroup();

    // Only child Canvas and Path elements are converted; any other child is passed over. A nested
    // Canvas recurses, so the group tree follows the canvas tree.
    foreach (var item in canvas.Children)
    {
      var c = item as Canvas;
      if (c != null)
      {
        group.Children.Add(c.ToDrawingGroup());
        continue;
      }

      var p = item as Path;
      if (p != null)
      {
        group.Children.Add(p.ToDrawing());
        continue;
      }
    }

    return group;
  }

  public static GeometryDrawing ToDrawing(this Path path)
  {
    // The path's fill becomes the brush, and its stroke and thickness become the pen, so the
    // outline is kept.
    return new GeometryDrawing
    {
      Brush = path.Fill,
      Geometry = path.Data,
      Pen = new Pen(path.Stroke, path.StrokeThickness),
    };
  }

  /// <summary>
  /// The fill and the rendered geometry are copied; a shape not yet laid out is measured and
  /// arranged at its desired size first.
  /// </summary>
  public static GeometryDrawing ToDrawing(this Shape shape)
  {
    if (!shape.IsArrangeValid)
    {
      shape.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
      shape.Arrange(new Rect(shape.DesiredSize));
    }
    return new GeometryDrawing
    {
      Brush = shape.Fill,
      Geometry = shape.RenderedGeometry
    };
  }

  public static ImageSource ToImageSource(this drawing::Icon icon)
  {
    if (icon != null)
    {
      return Imaging.CreateBitmapSourceFromHIcon(
        icon.Handle,
        Int32Rect.Empty,
        BitmapSizeOptions.FromEmptyOptions());
    }
    else
    {
      return null;
    }
  }

  public static DrawingImage XamlToDrawing(this FrameworkElement xaml, System.Windows.Size? size = null)
  {
    DrawingGroup group;

    if (xaml is Canvas c)
    {
      group = c.ToDrawingGroup();
    }
    else if (xaml is Viewbox vb)
    {
      // Path is tested before Shape because every Path is also a Shape. The Path overload keeps
      // the stroke, while the Shape overload copies only the fill.
      if (vb.Child is Canvas c2)
      {
        group = c2.ToDrawingGroup();
      }
      else if (vb.Child is Path p)
      {
        // The Path and Shape branches return at once, so a requested size is not applied to them.
        return new DrawingImage(p.ToDrawing());
      }
      else if (vb.Child is Shape s)
      {
        return new DrawingImage(s.ToDrawing());
      }
      else
      {
        throw new InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
      }
    }
    else
    {
      throw new InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");
    }

    if (size.HasValue)
    {
      // The scale is the requested size over the root's declared Width and Height. For example,
      // 32×32 asked of a 16×16 canvas scales by 2 on each axis.
      group.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);
    }

    return new DrawingImage(group);
  }
}
