using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Autodesk.Windows;

using NLog;

namespace AutoCAD.Extensions.UI.Runtime
{
    /// <summary>
    /// Ribbon button with its text given directly and its images as (pack) URIs; an empty URI gives no image.
    /// </summary>
    public class RibbonButtonAttribute : AbstractRibbonButtonAttribute
    {
        private readonly string _largeImageUri;
        private readonly string _smallImageUri;

        public RibbonButtonAttribute(string largeImageUri, string smallImageUri)
        {
            _largeImageUri = largeImageUri;
            _smallImageUri = smallImageUri;
        }

        public RibbonButtonAttribute(string largeImageUri) : this(largeImageUri, null)
        {
        }

        public RibbonButtonAttribute() : this(null, null)
        {
        }

        public string Text { get; set; }

        public string ToolTip { get; set; }

        /// <summary>
        /// Makes the button a toggle button.
        /// </summary>
        public bool CreateToggleButton { get; set; }

        public override string GetText() => Text;

        public override string GetToolTip() => ToolTip;

        public override ImageSource GetLargeImage(ILogger logger) => LoadImage(_largeImageUri, logger);

        public override ImageSource GetSmallImage(ILogger logger) => LoadImage(_smallImageUri, logger);

        private static ImageSource LoadImage(string uri, ILogger logger)
        {
            if (string.IsNullOrEmpty(uri))
                return null;

            try
            {
                return new BitmapImage(new Uri(uri));
            }
            catch (Exception ex)
            {
                // A missing image leaves the button without one.
                logger?.Warn(ex, "Bild {0} nicht gefunden.", uri);
                return null;
            }
        }
    }
}
