using Autodesk.Windows;

namespace AutoCAD.Extensions.UI.Runtime.Ribbon
{
    /// <summary>
    /// An add-in's part of the ribbon: one panel, titled with the add-in's name.
    /// </summary>
    public class AddinRibbon
    {
        public AddinRibbon(string title)
        {
            AddinPanel = new RibbonPanel { Source = new RibbonPanelSource { Id = title, Title = title } };
        }

        public RibbonPanel AddinPanel { get; }
    }
}
