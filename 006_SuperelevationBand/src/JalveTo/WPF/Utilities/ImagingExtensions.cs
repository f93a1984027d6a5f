/*
 * Converts WPF vector content and Win32 icons into drawings and image sources. XamlToDrawing picks
 * the route by element type. A Canvas tree is flattened recursively into a DrawingGroup that can
 * be scaled. A lone Path or Shape inside a Viewbox becomes a single GeometryDrawing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace JalveTo.WPF.Utilities
{
    public static class ImagingExtensions
    {
        public static DrawingGroup ToDrawingGroup(this Canvas canvas)
        {
            var drawing = new DrawingGroup();
            // Only nested Canvas and Path children are copied, and any other element type is
            // skipped. Attached positions such as Canvas.Left and any transforms are not applied
            // to the copied geometry.
            foreach (var childElement in canvas.Children)
            {
                if (childElement is Canvas childCanvas) drawing.Children.Add(childCanvas.ToDrawingGroup());
                else if (childElement is Path childPath) drawing.Children.Add(childPath.ToDrawing());
            }

            return drawing;
        }
        /// <summary>
        /// Unlike the Shape overload, this one keeps the stroke as a Pen, using the path's
        /// StrokeThickness.
        /// </summary>
        public static GeometryDrawing ToDrawing(this Path path) => new GeometryDrawing()
        {
            Brush = path.Fill,
            Geometry = path.Data,
            Pen = new Pen(path.Stroke, path.StrokeThickness)
        };
        /// <summary>
        /// The fill and the rendered geometry are copied, the stroke is left empty; a shape not yet
        /// laid out is measured and arranged at its desired size first.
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

        /// <summary>
        /// A null icon gives null. Int32Rect.Empty takes the whole icon image from its handle.
        /// </summary>
        public static ImageSource ToImageSource(this System.Drawing.Icon icon)
            => icon is null ? null : Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

        public static DrawingImage XamlToDrawing(this FrameworkElement xaml, Size? size = null)
        {
            DrawingGroup drawing;
            if (xaml is Canvas canvas)
                drawing = canvas.ToDrawingGroup();
            else if (xaml is Viewbox vb)
            {
                // Path is tested before Shape because a Path is also a Shape, and the Shape
                // overload drops the stroke. Both of these branches return at once, so the size
                // argument is not applied to them.
                if (vb.Child is Canvas cnvChild) drawing = cnvChild.ToDrawingGroup();
                else if (vb.Child is Path pathChild) return new DrawingImage(pathChild.ToDrawing());
                else if (vb.Child is Shape shpChild) return new DrawingImage(shpChild.ToDrawing());
                else throw new InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
            }
            else
                throw new InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");

            // Only Canvas content reaches this point. The scale is the target size over the
            // element size, so a 24×24 element asked for 48×48 gets a factor of 2 on each axis.
            // Width and Height must be set on the element.
            if (size != null)
                drawing.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);

            return new DrawingImage(drawing);
        }
    }
}
