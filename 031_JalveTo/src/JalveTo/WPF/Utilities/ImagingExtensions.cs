/*
 * Turns XAML vector content into WPF drawings. Canvas trees become nested DrawingGroups of path
 * drawings, and a Viewbox's single child becomes a DrawingImage. A Windows Icon becomes an
 * ImageSource. XamlDrawingExtension parses a XAML string when the markup is loaded and runs the
 * result through XamlToDrawing with an optional size, so vector art can be used as an Image
 * source.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace JalveTo.WPF.Utilities
{
    public static class ImagingExtensions
    {
        public static DrawingGroup ToDrawingGroup(this Canvas canvas)
        {
            DrawingGroup group = new DrawingGroup();

            // Child Canvases are converted recursively into nested groups and Paths become single
            // drawings; any other element placed directly in a Canvas is skipped.
            foreach (var item in canvas.Children)
            {
                if (item is Canvas child)
                    group.Children.Add(child.ToDrawingGroup());
                else if (item is System.Windows.Shapes.Path path)
                    group.Children.Add(path.ToDrawing());
                else
                    continue;
            }

            return group;
        }

        public static GeometryDrawing ToDrawing(this System.Windows.Shapes.Path path)
        {
            // Fill becomes the brush, Data becomes the geometry, and the stroke brush and
            // thickness become the pen.
            GeometryDrawing drawing = new GeometryDrawing
            {
                Brush = path.Fill,
                Geometry = path.Data,
                Pen = new System.Windows.Media.Pen(path.Stroke, path.StrokeThickness)
            };
            return drawing;
        }

        public static GeometryDrawing ToDrawing(this System.Windows.Shapes.Shape shape)
        {
            // Only Fill is copied; Geometry and Pen stay unset.
            GeometryDrawing drawing = new GeometryDrawing
            {
                Brush = shape.Fill,
            };
            return drawing;
        }

        public static ImageSource ToImageSource(this Icon icon)
        {
            if (icon != null)
            {
                // Int32Rect.Empty takes the whole icon and FromEmptyOptions keeps its native pixel
                // size; a null icon gives null.
                return (ImageSource)Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            return null;
        }

        /// <summary>
        /// Converts a FrameworkElement Xaml (Canvas or Viewbox) object to an ImageSource.
        /// </summary>
        /// <param name="xaml">Xaml generated object, either a Canvas or Viewbox. Rectangles as well.</param>
        /// <param name="size">Overall size of the drawing.</param>
        /// <returns>DrawingImage object, to be used in setting an objects Source property.</returns>
        public static DrawingImage XamlToDrawing(this FrameworkElement xaml, System.Windows.Size? size = null)
        {
            DrawingGroup drawing;

            // A Canvas becomes a group that can be scaled below, while a Viewbox is handled
            // through its single Child.
            if (xaml is Canvas canvas) { drawing = canvas.ToDrawingGroup(); }
            else if (xaml is Viewbox viewbox)
            {
                var item = viewbox.Child;

                if (item is Canvas canvasInViewBox) { drawing = canvasInViewBox.ToDrawingGroup(); }
                else if (item is System.Windows.Shapes.Path pathInViewBox) { return new DrawingImage(pathInViewBox.ToDrawing()); }
                else if (item is System.Windows.Shapes.Rectangle rect) { return new DrawingImage(new GeometryDrawing(rect.Fill, new System.Windows.Media.Pen(rect.Stroke, rect.StrokeThickness), new RectangleGeometry(new Rect(0, 0, rect.Width, rect.Height), rect.RadiusX, rect.RadiusY))); }
                else if (item is System.Windows.Shapes.Shape rectangle) { return new DrawingImage(rectangle.ToDrawing()); }
                else { throw new System.InvalidCastException("ViewBox expected to be of type Canvas or Rectangle."); }
            }
            else { throw new System.InvalidCastException("Xaml expected to be of type Canvas or Viewbox."); }

            // Scales from the element's Width and Height to the requested size; for example a 32 x
            // 32 canvas with size 16 x 16 gives 0.5 on both axes. A NaN Width or Height falls back
            // to the drawing's bounds.
            double sourceWidth = double.IsNaN(xaml.Width) ? drawing.Bounds.Width : xaml.Width;
            double sourceHeight = double.IsNaN(xaml.Height) ? drawing.Bounds.Height : xaml.Height;
            // With no size given, the drawing keeps its natural coordinates and no transform is
            // set.
            if (size != null) { drawing.Transform = new ScaleTransform((double)size?.Width / sourceWidth, (double)size?.Height / sourceHeight); }

            return new DrawingImage(drawing);
        }
    }

    public class XamlDrawingExtension : MarkupExtension
    {
        /// <summary>
        /// Optional target size, passed straight through to XamlToDrawing.
        /// </summary>
        public System.Windows.Size? Size { get; set; }
        public string Xaml { get; set; }
        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            // The string is parsed on every ProvideValue call; its root must be a
            // FrameworkElement, and only a Canvas or Viewbox gets past XamlToDrawing without an
            // InvalidCastException.
            return ((FrameworkElement)XamlReader.Parse(this.Xaml)).XamlToDrawing(Size);
        }
    }
}
