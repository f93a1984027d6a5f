// Stand-in for AutoCAD's ribbon API (Autodesk.Windows, AdWindows): the types the add-ins build their panels with.
// ComponentManager.Ribbon is null, as it is before AutoCAD's ribbon exists, so ribbon code is joined but skipped here.
using System.Collections.ObjectModel;

namespace Autodesk.Windows
{
    public enum RibbonItemSize { Standard = 0, Large = 1 }

    public static class ComponentManager
    {
        public static RibbonControl Ribbon => null;
        public static event System.EventHandler ItemInitialized;
    }

    public class RibbonControl
    {
        public ObservableCollection<RibbonTab> Tabs { get; } = new ObservableCollection<RibbonTab>();
    }

    public class RibbonItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public object ToolTip { get; set; }
        public bool ShowText { get; set; }
        public bool ShowImage { get; set; } = true;
        public RibbonItemSize Size { get; set; }
        // WPF-typed values are kept in object fields, so that the ribbon types (and an add-in with a ribbon-typed
        // field) load under Mono, which has no WPF; only code that reads or sets them needs WPF.
        private object image, largeImage;
        public System.Windows.Media.ImageSource Image { get => (System.Windows.Media.ImageSource)image; set => image = value; }
        public System.Windows.Media.ImageSource LargeImage { get => (System.Windows.Media.ImageSource)largeImage; set => largeImage = value; }
        public object Tag { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public string Description { get; set; }
    }

    public class RibbonTab
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public ObservableCollection<RibbonPanel> Panels { get; } = new ObservableCollection<RibbonPanel>();
    }

    public class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
    }

    public class RibbonPanelSource
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public ObservableCollection<RibbonItem> Items { get; } = new ObservableCollection<RibbonItem>();
    }

    public class RibbonButton : RibbonItem
    {
        public System.Windows.Input.ICommand CommandHandler { get; set; }
        public object CommandParameter { get; set; }
        private object orientation;
        public System.Windows.Controls.Orientation Orientation { get => (System.Windows.Controls.Orientation)(orientation ?? default(System.Windows.Controls.Orientation)); set => orientation = value; }
        public System.Uri HelpSource { get; set; }
    }

    public class RibbonToggleButton : RibbonButton
    {
        public bool IsChecked { get; set; }
        public bool? CheckState { get; set; }
        public event System.EventHandler CheckStateChanged;
    }

    public class RibbonRowPanel : RibbonItem
    {
        public ObservableCollection<RibbonItem> Items { get; } = new ObservableCollection<RibbonItem>();
    }

    public class RibbonRowBreak : RibbonItem { }
    public class RibbonPanelBreak : RibbonItem { }
    public class RibbonSeparator : RibbonItem { }

    public class RibbonToolTip
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public string Command { get; set; }
        public System.Uri HelpSource { get; set; }
        public string HelpTopic { get; set; }
        public object ExpandedContent { get; set; }
        public bool IsHelpEnabled { get; set; }
    }
}

namespace Autodesk.AutoCAD.Ribbon
{
    // AutoCAD's ribbon services (AcWindows); imported by 005, which uses none of its members.
    public static class RibbonServices { }
}
