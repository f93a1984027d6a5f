// Stand-in for AutoCAD's ribbon API (Autodesk.Windows, AdWindows): a combo box of the ribbon. Its WPF-typed values are
// kept in fields of type object, so the type (and a class with a field of it) loads under Mono.
namespace Autodesk.Windows
{
    public class RibbonCombo : RibbonItem
    {
        private object _current;
        private object _itemsSourceBinding;
        private object _itemTemplateTextBinding;

        public System.Windows.Data.BindingBase ItemsSourceBinding { get => (System.Windows.Data.BindingBase)_itemsSourceBinding; set => _itemsSourceBinding = value; }
        public System.Windows.Data.BindingBase ItemTemplateTextBinding { get => (System.Windows.Data.BindingBase)_itemTemplateTextBinding; set => _itemTemplateTextBinding = value; }

        /// <summary>The chosen item; setting another raises CurrentChanged.</summary>
        public object Current
        {
            get => _current;
            set { if (Equals(_current, value)) return; _current = value; CurrentChanged?.Invoke(this, System.EventArgs.Empty); }
        }

        public event System.EventHandler CurrentChanged;
    }
}
