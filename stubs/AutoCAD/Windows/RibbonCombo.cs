// Stand-in for AutoCAD's ribbon API (Autodesk.Windows, AdWindows): a combo box of the ribbon.
namespace Autodesk.Windows
{
    public class RibbonCombo : RibbonItem
    {
        private object _current;
        public System.Windows.Data.BindingBase ItemsSourceBinding { get; set; }
        public System.Windows.Data.BindingBase ItemTemplateTextBinding { get; set; }

        /// <summary>The chosen item; setting another raises CurrentChanged.</summary>
        public object Current
        {
            get => _current;
            set { if (Equals(_current, value)) return; _current = value; CurrentChanged?.Invoke(this, System.EventArgs.Empty); }
        }

        public event System.EventHandler CurrentChanged;
    }
}
