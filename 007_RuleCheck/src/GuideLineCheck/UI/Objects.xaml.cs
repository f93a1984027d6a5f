using System.Windows.Controls;

namespace GuideLineCheck.UI
{
    /// <summary>
    /// The palette: the results of the three checks of the settings, one tab each.
    /// </summary>
    public partial class Objects : UserControl
    {
        public Objects(Settings settings)
        {
            DataContext = settings;
            InitializeComponent();
        }
    }
}
