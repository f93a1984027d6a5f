// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.Windows.Data, AcWindows): block thumbnails; a blank one here.
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Windows.Data
{
    public static class CMLContentSearchPreviews
    {
        public static BitmapSource GetBlockTRThumbnail(BlockTableRecord blockTableRecord) =>
            BitmapSource.Create(1, 1, 96, 96, PixelFormats.Bgra32, null, new byte[4], 4);
    }
}
