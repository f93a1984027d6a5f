using System.Windows.Controls;

namespace AutoCAD.Extensions.UI.Controls
{
    /// <summary>
    /// A ComboBox to select a hatch pattern by its name
    /// </summary>
    public class HatchPatternComboBox : System.Windows.Controls.ComboBox
    {
        /// <summary>
        /// Initializes the ComboBox by binding it to all available hatch patterns
        /// </summary>
        public HatchPatternComboBox()
        {
            // Filled on Initialized rather than in the constructor, so the list is read once the
            // control has been set up.
            Initialized += (s, e) => ((HatchPatternComboBox)s).UpdateItemsSource();
        }

        /// <summary>
        /// Binds to the shared hatch pattern list; items are the pattern entries that list
        /// provides.
        /// </summary>
        private void UpdateItemsSource()
        {
            ItemsSource = Autodesk.AutoCAD.Windows.Data.HatchPatterns.Instance.AllPatterns;
        }
    }
}
