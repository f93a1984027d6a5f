/*
 * Turns vector XAML, a Canvas or Viewbox holding Paths and Shapes, into a DrawingImage that can
 * serve as an ImageSource. The same file also converts an Icon handle into a bitmap, and adds a
 * markup extension that parses a XAML string and runs the same conversion.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace JalveTo.WPF.Utilities
{
    public static class ImagingExtensions
    {
        public static DrawingGroup ToDrawingGroup(this Canvas canvas)
        {
            DrawingGroup group = new DrawingGroup();
            // Recurses into nested Canvases and converts Paths. Any other child is skipped.
            // Positions come only from each Path's own geometry, because Canvas.Left and
            // Canvas.Top are not read.
            foreach (var child in canvas.Children)
            {
                if(child is Canvas childCanvas)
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
            // Fill becomes the brush, Data becomes the geometry, and Stroke with StrokeThickness
            // becomes the pen. With a null Stroke, the pen draws no outline.
            return new GeometryDrawing
            {
                Brush = path.Fill,
                Geometry = path.Data,
                Pen = new Pen(path.Stroke, path.StrokeThickness)
            };
        }

        /// <summary>
        /// Only the fill and the rendered geometry are copied; a shape not yet laid out is
        /// measured and arranged at its desired size first.
        /// </summary>
        public static GeometryDrawing ToDrawing(this Shape shape)
        {
            // RenderedGeometry is empty until layout has run. Measuring at infinite size and then
            // arranging at DesiredSize produces geometry for a shape that is not yet in a visual
            // tree.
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

        /// <summary>
        /// Returns null for a null icon.
        /// </summary>
        public static ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            if(icon != null)
            {
                // Int32Rect.Empty takes the whole icon. The handle is read during the call, so the
                // Icon must stay undisposed until it returns.
                return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }

            return null;
        }

        public static DrawingImage XamlToDrawing(this FrameworkElement xaml, Size? size = null)
        {
            DrawingGroup group;
            // Accepts a Canvas directly or a Viewbox whose child is a Canvas, Path or other Shape.
            // Any other root or child throws InvalidCastException.
            if(xaml is Canvas canvasXaml)
            {
                group = canvasXaml.ToDrawingGroup();
            }
            else if(xaml is Viewbox viewbox)
            {
                if(viewbox.Child is Canvas viewboxCanvas)
                {
                    group = viewboxCanvas.ToDrawingGroup();
                }
                else if(viewbox.Child is Path path)
                {
                    // Path is tested before Shape so that the Path overload, which keeps the
                    // stroke, is used. These early returns skip the size scaling below.
                    return new DrawingImage(path.ToDrawing());
                }
                else if(viewbox.Child is Shape shape)
                {
                    return new DrawingImage(shape.ToDrawing());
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
                // The scale factor is the requested size divided by the element's declared Width
                // and Height. For example, a 24-wide Canvas drawn at 16 gets a factor of 16/24,
                // which is about 0.67.
                group.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);
            }
            return new DrawingImage(group);
        }
    }

    /// <summary>
    /// Markup extension that turns an inline XAML string into a DrawingImage when XAML is loaded.
    /// </summary>
    public class XamlDrawingExtension : MarkupExtension
    {
        public string Xaml { get; set; }
        public Size? Size { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // The string is parsed on every ProvideValue call. It must declare the WPF XAML
            // namespace for XamlReader.Parse to resolve its elements, and its root must be a
            // FrameworkElement.
            return ((FrameworkElement)XamlReader.Parse(Xaml)).XamlToDrawing(Size);
        }
    }
}
