using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Markup;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;
using Size = System.Windows.Size;

namespace JalveTo.WPF.Utilities;

/// <summary>
///     Contains many extension methods related to images.
/// </summary>
public static class ImagingExtensions
{
    #region Methods

    /// <summary>
    ///     Generates a <see cref="DrawingGroup" /> from a <see cref="Canvas" />.
    /// </summary>
    /// <param name="canvas">The canvas to convert.</param>
    /// <returns>The converted <see cref="DrawingGroup" />.</returns>
    public static DrawingGroup ToDrawingGroup(this Canvas canvas)
    {
        var drawingGroup = new DrawingGroup();
        // Only nested Canvas and Path children are converted. Any other child is left out of the
        // group.
        foreach (var child in canvas.Children)
            switch (child)
            {
                // Nested canvases are converted recursively into child groups.
                case Canvas childCanvas:
                    drawingGroup.Children.Add(childCanvas.ToDrawingGroup());
                    break;
                // childPath is typed Path, so the Path overload with geometry and pen is chosen.
                case Path childPath:
                    drawingGroup.Children.Add(childPath.ToDrawing());
                    break;
            }

        return drawingGroup;
    }

    /// <summary>
    ///     Generates a <see cref="GeometryDrawing" /> from a <see cref="Path" />.
    /// </summary>
    /// <param name="path">The path to convert.</param>
    /// <returns>The converted <see cref="GeometryDrawing" />.</returns>
    public static GeometryDrawing ToDrawing(this Path path)
    {
        // With a null Fill the geometry is not filled. With a null Stroke the pen draws nothing.
        return new GeometryDrawing
        {
            Brush = path.Fill,
            Geometry = path.Data,
            Pen = new Pen(path.Stroke, path.StrokeThickness)
        };
    }

    /// <summary>
    ///     Generates a <see cref="System.Windows.Media.GeometryDrawing" /> from a <see cref="Shape" />.
    /// </summary>
    /// <param name="shape">The shape to convert.</param>
    /// <returns>The converted <see cref="System.Windows.Media.GeometryDrawing" />.</returns>
    public static GeometryDrawing ToDrawing(this Shape shape)
    {
        // A shape not yet laid out is measured and arranged at its desired size first.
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

    public static ImageSource? ToImageSource(this System.Drawing.Icon icon)
    {
        // A null icon gives null. Int32Rect.Empty converts the whole icon at its own size.
        return icon == null
            ? null
            : Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions());
    }

    /// <summary>
    ///     Converts a <see cref="FrameworkElement" /> representing as resource to a
    ///     <see cref="System.Windows.Media.DrawingImage" />.
    /// </summary>
    /// <param name="xaml">The <see cref="FrameworkElement" /> to convert.</param>
    /// <param name="size">The final size of the resource.</param>
    public static DrawingImage XamlToDrawing(this FrameworkElement xaml, Size? size = null)
    {
        DrawingGroup drawingGroup;
        // Accepted roots are a Canvas, or a Viewbox whose child is a Canvas or a Shape. Any other
        // root throws InvalidCastException.
        switch (xaml)
        {
            case Canvas canvas:
                drawingGroup = canvas.ToDrawingGroup();
                break;
            case Viewbox viewBox:
                switch (viewBox.Child)
                {
                    case Canvas canvas:
                        drawingGroup = canvas.ToDrawingGroup();
                        break;
                    case Path path:
                        return new DrawingImage(path.ToDrawing());
                    case Shape shape:
                        // Returns early, so the size scaling below never applies to a shape child.
                        return new DrawingImage(shape.ToDrawing());
                    default:
                        throw new InvalidCastException("ViewBox expected to be of type Canvas or Rectangle.");
                }

                break;
            default:
                throw new InvalidCastException("Xaml expected to be of type Canvas or Viewbox.");
        }

        // Scale is target size over element size: Width 24 with a target width of 48 gives 2.
        // Width and Height must be set on the element, because unset they are NaN and the scale
        // would be too.
        if (size != null)
            drawingGroup.Transform = new ScaleTransform(size.Value.Width / xaml.Width,
                size.Value.Height / xaml.Height);

        return new DrawingImage(drawingGroup);
    }

    #endregion
}

/// <summary>
///     Represents a markup extension that will provide a <see cref="System.Windows.Media.DrawingImage" /> decrypted from a
///     xaml string.
/// </summary>
public class XamlDrawingExtension : MarkupExtension
{
    #region Properties

    /// <summary>
    ///     Gets or sets the size of the resource.
    /// </summary>
    public Size? Size { get; set; }

    /// <summary>
    ///     Gets or sets the resource xaml string.
    /// </summary>
    public string? Xaml { get; set; }
    #endregion Properties

    #region Methods

    /// <summary>
    ///     Returns The enumeration's value described by this extension as an instance of <see cref="DrawingImage" />.
    /// </summary>
    /// <param name="serviceProvider">
    ///     Object that can provide services for the markup extension; this parameter is not used in
    ///     the current implementation.
    /// </param>
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        // The string's root element must be a Canvas or a Viewbox. The cast or XamlToDrawing
        // throws otherwise. The string is parsed again on each evaluation.
        return ((FrameworkElement)XamlReader.Parse(Xaml)).XamlToDrawing(Size);
    }

    #endregion Methods
}
