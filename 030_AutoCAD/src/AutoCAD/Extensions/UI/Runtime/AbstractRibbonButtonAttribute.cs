using System;
using System.Windows.Controls;
using System.Windows.Media;

using Autodesk.Windows;

using NLog;

namespace AutoCAD.Extensions.UI.Runtime
{
    /// <summary>
    /// Marks a [CommandMethod] for a button on the add-in's ribbon panel; subclasses supply text and images.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public abstract class AbstractRibbonButtonAttribute : Attribute
    {
        public RibbonItemSize Size { get; set; } = RibbonItemSize.Large;

        public Orientation Orientation { get; set; } = Orientation.Vertical;

        /// <summary>
        /// Places the button in the panel's slide-out part.
        /// </summary>
        public bool InSlideOut { get; set; }

        /// <summary>
        /// Appended to an image key to name its variant for the dark theme.
        /// </summary>
        public string DarkSuffix { get; set; } = "_dark";

        public virtual string GetText() => null;

        public virtual string GetToolTip() => null;

        public virtual Uri GetHelpSource(AutoCADAddin addin) => addin.HelpSource;

        public virtual ImageSource GetLargeImage(ILogger logger) => null;

        public virtual ImageSource GetLargeImageDark(ILogger logger) => GetLargeImage(logger);

        public virtual ImageSource GetSmallImage(ILogger logger) => null;

        public virtual ImageSource GetSmallImageDark(ILogger logger) => GetSmallImage(logger);
    }
}
