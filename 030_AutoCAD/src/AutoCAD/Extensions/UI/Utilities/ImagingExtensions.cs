/*
 * Converts System.Drawing bitmaps and icons, and parsed XAML objects, into WPF image sources,
 * giving null for null or unsupported input. Bitmaps pass through an in-memory PNG and icons
 * through their native handle. XAML is returned as it is, wrapped in a DrawingImage, or rendered
 * into a bitmap of the given size.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace AutoCAD.Extensions.UI.Utilities
{
    /// <summary>
    /// Turns resource images (bitmaps, icons, parsed XAML) into WPF image sources.
    /// </summary>
    public static class ImagingExtensions
    {
        public static ImageSource ToImageSource(this System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
                return null;

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                // Save leaves the stream at its end, so it is rewound before the image reads it.
                stream.Position = 0;
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad decodes the pixels during EndInit, so the image stays valid after the
                // using block disposes the stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        public static ImageSource ToImageSource(this System.Drawing.Icon icon)
        {
            return icon == null ? null : Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Draws parsed XAML at the given size: a drawing as it is, an element scaled into the size.
        /// </summary>
        public static ImageSource XamlToDrawing(this object xaml, Size size)
        {
            switch (xaml)
            {
                case ImageSource imageSource:
                    return imageSource;
                case Drawing drawing:
                    return new DrawingImage(drawing);
                case UIElement element:
                    var box = new Viewbox { Child = element, Width = size.Width, Height = size.Height };
                    box.Measure(size);
                    box.Arrange(new Rect(size));
                    // At 96 dpi one pixel equals one layout unit, so a 32 × 32 size gives a 32 ×
                    // 32 bitmap. The cast truncates fractional sizes, so 16.7 gives 16.
                    var bitmap = new RenderTargetBitmap((int)size.Width, (int)size.Height, 96, 96, PixelFormats.Pbgra32);
                    bitmap.Render(box);
                    bitmap.Freeze();
                    return bitmap;
                default:
                    return null;
            }
        }
    }
}
