/*
 * Ribbon button attribute that reads its text, tooltip, help link and images from a resource class
 * given by type. The ResourceManager is created on the first lookup. Missing strings fall back to
 * the key itself, and an empty key yields null. Images accept an Icon, a Bitmap or a XAML string,
 * and each dark variant uses its key with DarkSuffix appended.
 */
using AutoCAD.Extensions.UI.Utilities;
using NLog;
using System;
using System.Resources;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using Icon = System.Drawing.Icon;
using Bitmap = System.Drawing.Bitmap;

namespace AutoCAD.Extensions.UI.Runtime
{
    public class RibbonButtonFromResourceAttribute : AbstractRibbonButtonAttribute
    {
        private readonly Lazy<ResourceManager> _ribbonResources;
        /// <summary>
        /// First access creates the ResourceManager; constructing the attribute does not touch the
        /// resources.
        /// </summary>
        private ResourceManager RibbonResources => _ribbonResources.Value;

        public string TextKey { get; set; }
        public override string GetText()
        {
            return getResourceString(TextKey);
        }

        public string ToolTipKey { get; set; }
        public override string GetToolTip()
        {
            return getResourceString(ToolTipKey);
        }
        public string HelpSourceKey { get; set; }

        public override Uri GetHelpSource(AutoCADAddin addin)
        {
            // A key with no resource returns the key text itself, and either text must be an
            // absolute URI for new Uri to accept it.
            string helpSource = getResourceString(HelpSourceKey);

            if (!string.IsNullOrEmpty(helpSource))
            {
                return new Uri(helpSource);
            }

            // An empty result falls back to the help source of the base attribute.
            return base.GetHelpSource(addin);
        }

        public string LargeImageKey { get; set; }
        public override ImageSource GetLargeImage(ILogger logger)
        {
            if (!string.IsNullOrEmpty(LargeImageKey))
            {
                // The 32 by 32 size matters only for XAML resources; icons and bitmaps keep their
                // own size.
                return getImageSource(LargeImageKey, new Size(32, 32));
            }

            return null;
        }

        public override ImageSource GetLargeImageDark(ILogger logger)
        {
            if (!string.IsNullOrEmpty(LargeImageKey))
            {
                // For example, key "Open" looks up "Open" plus DarkSuffix. If that resource is
                // missing, GetObject returns null and so does this method.
                return getImageSource(LargeImageKey + DarkSuffix, new Size(32, 32));
            }

            return null;
        }

        public string SmallImageKey { get; set; }
        public override ImageSource GetSmallImage(ILogger logger)
        {
            if (!string.IsNullOrEmpty(SmallImageKey))
            {
                // The small image is also requested at 32 by 32; the size affects only XAML
                // resources.
                return getImageSource(SmallImageKey, new Size(32, 32));
            }

            return null;
        }

        public override ImageSource GetSmallImageDark(ILogger logger)
        {
            if (!string.IsNullOrEmpty(SmallImageKey))
            {
                return getImageSource(SmallImageKey + DarkSuffix, new Size(32, 32));
            }

            return null;
        }

        public RibbonButtonFromResourceAttribute(Type ribbonResources)
        {
            // Only the type is captured here; its resources load on first use.
            _ribbonResources = new Lazy<ResourceManager>(() => new ResourceManager(ribbonResources));
        }
        private string getResourceString(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                // GetString returns null for a missing key, so the key itself is shown; for
                // example, a missing "Btn_Text" displays "Btn_Text".
                return RibbonResources.GetString(key) ?? key;
            }

            return null;
        }

        private ImageSource getImageSource(string resourceKey, Size size)
        {
            if (!string.IsNullOrEmpty(resourceKey))
            {
                Object resourceObject = RibbonResources.GetObject(resourceKey);

                // Checked in the order Icon, Bitmap, XAML string; any other type or a missing
                // resource falls through to null.
                switch (resourceObject)
                {
                    case Icon icon:
                        return icon.ToImageSource();
                    case Bitmap bitmap:
                        return bitmap.ToImageSource();
                    case string xaml:
                        // The string is parsed as XAML markup and drawn at the requested size.
                        var resource = XamlReader.Parse(xaml);
                        return resource.XamlToDrawing(size);
                }
            }

            return null;

        }
    }
}
