/*
 * Converts WPF vector content into Drawing objects. This covers Canvas trees of Paths, single
 * shapes, and Viewboxes that wrap either one, and it also turns a System.Drawing icon into an
 * ImageSource. XamlToDrawing dispatches on the element type. Canvases go through ToDrawingGroup,
 * which recurses into nested canvases and turns each Path into a GeometryDrawing, and only canvas
 * results can be scaled to a requested size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Brush = System.Windows.Media.Brush;
using Icon = System.Drawing.Icon;

namespace JalveTo.WPF.Utilities
{
    public static class ImagingExtensions
    {
        public static DrawingGroup ToDrawingGroup(this Canvas canvas)
        {
            var group = new DrawingGroup();
            // Nested canvases become nested groups and Paths become drawings; every other kind of
            // child is skipped without error.
            foreach (var child in canvas.Children)
            {
                Canvas childCanvas = child as Canvas;
                if (childCanvas != null)
                {
                    group.Children.Add(ToDrawingGroup(childCanvas));
                    continue;
                }

                Path childPath = child as Path;
                if (childPath == null)
                    continue;

                group.Children.Add(ToDrawing(childPath));
            }

            return group;
        }

        public static GeometryDrawing ToDrawing(this Path path)
        {
            // Takes the fill and geometry from the Path, and builds the pen from its stroke brush
            // and stroke thickness.
            return new GeometryDrawing
            {
                Brush = path.Fill,
                Geometry = path.Data,
                Pen = new Pen(path.Stroke, path.StrokeThickness)
            };
        }

        /// <summary>
        /// The fill and the rendered geometry are carried over, the pen is not; a shape not yet laid
        /// out is measured and arranged at its desired size first.
        /// </summary>
        public static GeometryDrawing ToDrawing(this Shape shape)
        {
            if (!shape.IsArrangeValid)
            {
                // An infinite available size lets the shape report its natural size, and that size
                // is then used as the arrange rectangle.
                shape.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                shape.Arrange(new Rect(shape.DesiredSize));
            }
            return new GeometryDrawing
            {
                Brush = shape.Fill,
                Geometry = shape.RenderedGeometry,
            };
        }

        public static ImageSource ToImageSource(this Icon icon)
        {
            // Int32Rect.Empty takes the whole icon; a null icon yields a null source.
            return icon == null ? null : Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        public static DrawingImage XamlToDrawing(this FrameworkElement xaml, Size? size = null)
        {
            DrawingGroup group = null;
            // Path has to be matched before Shape, because every Path is also a Shape and the Path
            // case uses its Data and stroke.
            switch (xaml)
            {
                case Canvas canvas:
                    group = canvas.ToDrawingGroup();
                    break;
                case Viewbox viewbox:
                    switch (viewbox.Child)
                    {
                        case Canvas canvas:
                            group = canvas.ToDrawingGroup();
                            break;
                        case Path path:
                            // A single Path or Shape is returned directly, so the size argument
                            // has no effect on it.
                            return new DrawingImage(path.ToDrawing());
                        case Shape shape:
                            return new DrawingImage(shape.ToDrawing());
                        default:
                            throw new InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
                    }
                    // Reached only from the Canvas child case.
                    break;
                default:
                    throw new InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");
            }

            // The scale factors are the requested size divided by the element's own Width and
            // Height; for example, a canvas 32 wide scaled to 16 gets a factor of 0.5.
            if (size != null)
            {
                // return a "scaled" drawing
                group.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);
            }

            return new DrawingImage(group);
        }
    }
}
