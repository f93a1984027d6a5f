/*
 * Combo box that fills itself from HatchPatterns.Instance.AllPatterns once WPF raises Initialized,
 * so no binding is needed.
 */
using Autodesk.AutoCAD.Windows.Data;
using System.Windows.Controls;

namespace AutoCAD.Extensions.UI.Controls
{
    public class HatchPatternComboBox : ComboBox
    {
        public HatchPatternComboBox()
        {
            // Initialized fires after XAML properties are applied, so this assignment replaces any
            // ItemsSource set in markup.
            this.Initialized += (s, e) => ((HatchPatternComboBox)s).UpdateItemsSource();
        }

        private void UpdateItemsSource()
        {
            ItemsSource = HatchPatterns.Instance.AllPatterns;
        }
    }
}
