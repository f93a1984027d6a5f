using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Point = System.Windows.Point;

namespace JalveTo.WPF.Utilities
{
    /// <remarks>
    /// Source: https://codereview.stackexchange.com/a/249000/21819
    /// </remarks>
    public static class ImagingExtensions
    {
        /// <summary>
        /// Converts a <see cref="Canvas"/> to a <see cref="DrawingGroup"/> by converting all children in <see cref="Canvas.Children"/>
        /// to <see cref="Drawing"/> instances.
        /// </summary>>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static DrawingGroup ToDrawingGroup(this Canvas canvas)
        {
            var drawings = new DrawingGroup();

            // Only nested canvases and paths are converted; any other child is skipped.
            foreach (var item in canvas.Children)
            {
                if (item is Canvas innerCanvas)
                {
                    drawings.Children.Add(innerCanvas.ToDrawingGroup());
                }
                else if (item is Path path)
                {
                    drawings.Children.Add(path.ToDrawing());
                }
            }

            return drawings;
        }

        public static GeometryDrawing ToDrawing(this System.Windows.Shapes.Path path)
        {
            return new GeometryDrawing()
            {
                Brush = path.Fill,
                Geometry = path.Data,
                Pen = new Pen(path.Stroke, path.StrokeThickness)
            };
        }

        /// <summary>
        /// The fill, the stroke and the geometry are copied.
        /// </summary>
        public static GeometryDrawing ToDrawing(this Shape shape)
        {
            if (shape is Path path)
                return path.ToDrawing();

            if (!shape.IsArrangeValid)
            {
                shape.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                shape.Arrange(new Rect(shape.DesiredSize));
            }

            return new GeometryDrawing()
            {
                Brush = shape.Fill,
                Geometry = shape.RenderedGeometry,
                Pen = new Pen(shape.Stroke, shape.StrokeThickness)
            };
        }

        /// <summary>
        /// A null icon gives a null image instead of throwing.
        /// </summary>
        public static ImageSource ToImageSource(this System.Drawing.Icon icon) => icon == null ? null : Imaging.CreateBitmapSourceFromHIcon
            (
                icon.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions()
            );

        public static DrawingImage XamlToDrawing(this FrameworkElement xaml, Size? size = null)
        {
            DrawingGroup drawing;

            switch (xaml)
            {
                case Canvas canvas: drawing = canvas.ToDrawingGroup(); break;
                case Viewbox viewbox:
                    switch (viewbox.Child)
                    {
                        case Canvas canvas: drawing = canvas.ToDrawingGroup(); break;
                        // A single shape is returned as is, without scaling to the requested size.
                        case Shape shape: return new DrawingImage(shape.ToDrawing());
                        default: throw new InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
                    }
                    break;
                default: throw new InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");
            }

            // The scale comes from the element's own Width and Height; for example, a 32 by 32
            // canvas drawn at 16 by 16 is scaled by 0.5.
            if (size != null)
                drawing.Transform = new ScaleTransform(size.Value.Width / xaml.Width, size.Value.Height / xaml.Height);

            return new DrawingImage(drawing);
        }
    }

    /// <summary>
    /// Takes the XAML as a string and converts it into a <see cref="DrawingImage"/>,
    /// which can then be used in an Image element.
    /// </summary>
    /// <example>
    /// The following example resizes the drawing from it's previously set icon (e.g. previous Canvas width and height properties) to a specified size of 16x16.
    /// <code language="xml">
    /// &lt;Image Source="{utilities:XamlDrawing Xaml={Binding Source={x:Static toolkit:Resources.Icons}}, Size='16, 16'}" Margin="0 0 10 0"/&gt;
    /// </code>
    /// </example>
    /// <remarks>
    /// Source: https://codereview.stackexchange.com/a/249000/21819
    /// </remarks>
    public class XamlDrawingExtension : MarkupExtension
    {
        /// <summary>
        /// Gets or sets the maximum size of the drawing.
        /// </summary>
        public Size? Size { get; set; }

        /// <summary>
        /// Gets or sets the xaml representation of a WPF drawing (i.e. <see cref="Geometry"/>).
        /// </summary>
        public string Xaml { get; set; }

        /// <summary>
        /// Converts the XAML to a <see cref="DrawingImage"/>.
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider) => ImagingExtensions.XamlToDrawing(XamlReader.Parse(Xaml) as FrameworkElement, Size);
    }
}
