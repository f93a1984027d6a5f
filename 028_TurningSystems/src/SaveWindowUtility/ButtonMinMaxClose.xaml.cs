using System.Windows.Controls;

namespace SaveWindowUtility
{
    /// <summary>
    /// Interaction logic for ButtonMinMaxClose.xaml
    /// </summary>
    public partial class ButtonMinMaxClose : Button
    {
        /// <summary>
        /// Loads the markup-defined button content.
        /// </summary>
        public ButtonMinMaxClose ()
        {
            this.InitializeComponent();
        }
    }
}
