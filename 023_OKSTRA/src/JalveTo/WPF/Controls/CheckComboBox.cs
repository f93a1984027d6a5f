/*
 * Wraps each item in a check box and keeps SelectedItems in step with that box's Checked and
 * Unchecked events. A box starts checked when its item is already in SelectedItems, and setting
 * IsChecked before the handlers are attached raises no event.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace JalveTo.WPF.Controls
{
    /// <summary>
    /// Combo box whose items are check boxes; the checked items are in <see cref="SelectedItems"/>.
    /// </summary>
    public class CheckComboBox : ComboBox
    {
        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        protected override DependencyObject GetContainerForItemOverride() => new ComboBoxItem();

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var check = new CheckBox { Content = item, IsChecked = SelectedItems.Contains(item) };
            // The Contains test keeps an item from entering SelectedItems twice.
            check.Checked += (s, e) => { if (!SelectedItems.Contains(item)) SelectedItems.Add(item); };
            check.Unchecked += (s, e) => SelectedItems.Remove(item);
            ((ComboBoxItem)element).Content = check;
        }
    }
}
