/*
 * Turns XAML vector content into WPF drawings usable as image sources, and turns icons into
 * bitmaps. XamlToDrawing accepts a Canvas, or a Viewbox holding a Canvas, a Path or another Shape.
 * Canvases are flattened recursively into DrawingGroups. Paths keep their fill, geometry and
 * stroke, while other shapes keep only their fill and rendered geometry. XamlDrawingExtension
 * parses a XAML string from markup and sends it through XamlToDrawing with an optional target
 * size.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using WinShapes = System.Windows.Shapes;

namespace JalveTo.WPF.Utilities
{
    /// <summary>
    /// Extensions for any Imaging
    /// </summary>
    public static class ImagingExtensions
    {
        public static System.Windows.Media.DrawingGroup ToDrawingGroup(this Canvas canvas)
        {
            System.Windows.Media.DrawingGroup drawingGroup = new System.Windows.Media.DrawingGroup();

            // Only nested Canvases and Paths are taken; other children are skipped. Attached
            // Canvas.Left/Top offsets and child transforms are not copied.
            foreach (var child in canvas.Children)
            {
                if (child is Canvas childCanvas)
                {
                    drawingGroup.Children.Add(childCanvas.ToDrawingGroup());
                }
                else if (child is WinShapes.Path childRectangle)
                {
                    drawingGroup.Children.Add(childRectangle.ToDrawing());
                }
            }

            return drawingGroup;
        }

        public static GeometryDrawing ToDrawing(this WinShapes.Path path)
        {
            // Copies Fill, Data, Stroke and StrokeThickness only; a Pen with a null Stroke brush
            // draws nothing.
            return new GeometryDrawing() { Brush = path.Fill, Geometry = path.Data, Pen = new Pen(path.Stroke, path.StrokeThickness) };
        }

        /// <summary>
        /// Keeps the fill and the rendered geometry; a shape not yet laid out is measured and
        /// arranged at its desired size first. The stroke is not carried over.
        /// </summary>
        public static GeometryDrawing ToDrawing(this WinShapes.Shape shape)
        {
            if (!shape.IsArrangeValid)
            {
                shape.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                shape.Arrange(new Rect(shape.DesiredSize));
            }
            return new GeometryDrawing() { Brush = shape.Fill, Geometry = shape.RenderedGeometry };
        }

        public static ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            // Int32Rect.Empty takes the whole icon; a null icon gives null.
            return icon == null ? null : System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        public static DrawingImage XamlToDrawing(this FrameworkElement xaml, Size? size = null)
        {
            DrawingGroup drawing;

            if (xaml is Canvas canvas)
                drawing = canvas.ToDrawingGroup();
            else if (xaml is Viewbox viewbox)
            {
                if (viewbox.Child is Canvas viewboxCanvas)
                    drawing = viewboxCanvas.ToDrawingGroup();
                else if (viewbox.Child is WinShapes.Path viewboxPath)
                    return new DrawingImage(viewboxPath.ToDrawing());
                else if (viewbox.Child is WinShapes.Shape viewboxShape)
                    return new DrawingImage(viewboxShape.ToDrawing());
                else throw new System.InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
            }
            else throw new System.InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");

            if (size.HasValue)
                drawing.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);

            return new DrawingImage(drawing);
        }
    }

    public class XamlDrawingExtension : MarkupExtension
    {
        public Size? Size { get; set; }
        public string Xaml { get; set; }

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            // The parsed root must be a FrameworkElement, or the cast throws. A string that is not
            // valid XAML makes Parse throw.
            return ((FrameworkElement)XamlReader.Parse(Xaml)).XamlToDrawing(Size);
        }
    }
}
