using System.Windows.Controls;

namespace AutoCAD.Extensions.UI.Controls
{
    /// <summary>
    ///     A ListBox to select hatch patterns by their names
    /// </summary>
    public class HatchPatternListBox : System.Windows.Controls.ListBox
    {
        /// <summary>
        ///     Initializes the ListBox by binding it to all available hatch patterns
        /// </summary>
        public HatchPatternListBox()
        {
            // Filled on Initialized rather than in the constructor, so the list is read once the
            // control has been set up.
            Initialized += (s, e) => ((HatchPatternListBox)s).UpdateItemsSource();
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
