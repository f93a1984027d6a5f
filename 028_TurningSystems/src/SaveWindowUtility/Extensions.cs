/*
 * Captures a WPF window as a PNG file. ExecuteSaveWindow gets a target path from SavePNGDialog and
 * wraps the window in a TitleBar frame. It shows that frame in a temporary window sized to its
 * content. Once the frame has rendered, it draws it into a high-resolution bitmap, writes the PNG
 * and closes the temporary window.
 */
using Microsoft.Win32;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SaveWindowUtility;

public static class Extensions
{
    const string PdfExtension = ".pdf";
    const string PdfFilter = "PDF files (*.pdf)|*.pdf|All files (*.*)|*.*";
    const string PngExtension = ".png";
    const string PngFilter = "PNG files (*.png)|*.png|All files (*.*)|*.*";
    /// <summary>
    /// Opens in the folder of the given file, or on the desktop when the file is null or empty.
    /// Returns the chosen path, or the given file unchanged when the dialog is cancelled.
    /// </summary>
    public static string SavePNGDialog (string file)
    {
        string folder = string.Empty;
        if (string.IsNullOrEmpty(file))
        {
            folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop); // To get the path of Desktop.
        }
        else
        {
            folder = new FileInfo(file).DirectoryName;
        }
        var saveFileDialog = new SaveFileDialog
        {
            InitialDirectory = folder,
            DefaultExt = PngExtension,
            Filter = PngFilter
        };
        if ((bool)saveFileDialog.ShowDialog())
        {
            return saveFileDialog.FileName;
        }
        return file;
    }

    public static void ExecuteSaveWindow<T> (this T window) where T : Window
    {
        var filename = SavePNGDialog(string.Empty);
        // A cancelled dialog hands back the empty string passed in, so cancelling ends here and
        // nothing is rendered.
        if (string.IsNullOrEmpty(filename))
            return;
        const Int32 border = 1;

        var visualHost = new SaveWindowUtility.TitleBar(window, border);
        visualHost.UpdateLayout();

        var temp_window = new Window
        {
            Content = visualHost
        };
        temp_window.SizeToContent = SizeToContent.WidthAndHeight;

        temp_window.Show();

        temp_window.ContentRendered += (o, e) =>
        {
            const Int32 dpi = 10;
            // At 960 dpi each device-independent unit becomes 10 pixels. A window 400 wide plus
            // the 1-unit border gives 401 * 10 - 5 = 4005 pixels; the sum is truncated to an
            // integer before multiplying.
            var target = new RenderTargetBitmap((Int32)(window.ActualWidth + border) * dpi - 5,
                                                (Int32)(window.ActualHeight + border) * dpi - 5,
                                                96d * dpi,
                                                96d * dpi,
                                                PixelFormats.Default);
            target.Render(visualHost);

            using (var stm = new FileStream(filename, FileMode.Create))
            {
                var enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(target));
                enc.Save(stm);
            }
            temp_window.Close();
        };
    }
}

/// <summary>
/// Lets any Visual, such as a whole window, sit inside a panel. It reports one child while Visual
/// is set and none otherwise, and returns Visual whatever index is asked for.
/// </summary>
public class VisualHost : UIElement
{
    public Visual Visual { get; set; }
    protected override int VisualChildrenCount => Visual != null ? 1 : 0;
    protected override Visual GetVisualChild (int index) => Visual;
}
