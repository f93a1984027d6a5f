/*
 * Converts WPF vector content into Drawing objects and images. XamlToDrawing dispatches on the
 * element's type: a Canvas is flattened recursively by ToDrawingGroup, which turns each Path into
 * a GeometryDrawing, while a Viewbox's single child is handled as a Canvas, a Path or another
 * Shape. XamlDrawingExtension parses a XAML string and sends its root element down the same route,
 * so markup can supply a DrawingImage directly. A separate helper wraps a System.Drawing icon
 * handle as a bitmap source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Icon = System.Drawing.Icon;
using Path = System.Windows.Shapes.Path;

namespace JalveTo.WPF.Utilities
{
    public static class ImagingExtensions
    {
        public static DrawingGroup ToDrawingGroup(this Canvas canvas)
        {
            var drawingGroup = new DrawingGroup();
            // Only nested Canvases and Paths are converted, and any other child is skipped; each
            // nested Canvas becomes a nested DrawingGroup.
            foreach (var item in canvas.Children)
            {
                if (item is Canvas)
                {
                    drawingGroup.Children.Add(ToDrawingGroup((Canvas)item));
                }
                else if (item is Path)
                {
                    drawingGroup.Children.Add(ToDrawing((Path)item));
                }
            }

            return drawingGroup;
        }

        public static GeometryDrawing ToDrawing(this Path path)
        {
            // Fill, data and stroke brush are carried over as they are, and the pen takes the
            // path's StrokeThickness.
            return new GeometryDrawing
                   {
                       Brush = path.Fill,
                       Geometry = path.Data,
                       Pen = new Pen(path.Stroke, path.StrokeThickness)
                   };
        }

        /// <summary>
        /// The fill and the rendered geometry are kept; a shape not yet laid out is measured and
        /// arranged at its desired size first. The stroke is not kept.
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
                       Geometry = shape.RenderedGeometry,
                   };
        }

        /// <summary>
        /// Convert a System.Drawing.Icon to an ImageSource
        /// </summary>
        public static ImageSource ToImageSource(this Icon icon)
        {
            // A null icon gives null rather than an exception.
            return icon is null ? null : Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                System.Windows.Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
        }

        public static DrawingImage XamlToDrawing(this FrameworkElement xaml, Size? size = null)
        {
            DrawingGroup drawingGroup;

            switch (xaml)
            {
                case Canvas canvas:
                    drawingGroup = canvas.ToDrawingGroup();
                    break;
                
                case Viewbox viewbox:
                    switch (viewbox.Child)
                    {
                        case Canvas canvas:
                            drawingGroup = canvas.ToDrawingGroup();
                            break;
                        // Path must be tested before Shape because a Path is also a Shape; this
                        // way a Path keeps its stroke, which the Shape conversion drops.
                        case Path path:
                            return new DrawingImage(path.ToDrawing());
                        case Shape shape:
                            return new DrawingImage(shape.ToDrawing());
                        default:
                            throw new InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
                    }
                    break;

                default:
                    throw new InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");
            }

            // Scaling needs an explicit Width and Height on the root element, since an unset size
            // is NaN; e.g. a 24×24 Canvas with size 48×48 gets a 2×2 ScaleTransform. A Viewbox
            // child that is a Path or Shape has already returned and is never scaled.
            if (size.HasValue)
                drawingGroup.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);

            return new DrawingImage(drawingGroup);
        }
    }

    public class XamlDrawingExtension : MarkupExtension
    {
        public Size? Size { get; set; }
        public string Xaml { get; set; }
        
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The parsed root must be a FrameworkElement, or the cast throws before XamlToDrawing
            // runs.
            var xaml = (FrameworkElement)XamlReader.Parse(Xaml);
            return xaml.XamlToDrawing(Size);
        }
    }
}
