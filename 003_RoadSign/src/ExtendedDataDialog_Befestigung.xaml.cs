/*
 * Binds the passed Extended_List to the dialog and, on OK, stores its chosen values before the
 * base OK handling runs.
 */
using System.Windows.Input;
using AutoCAD.Extensions.UI.Dialogs;

namespace RoadSign
{
    public partial class ExtendedDataDialog_Befestigung : AddinBaseDialog
    {
        private readonly Extended_List data;

        public ExtendedDataDialog_Befestigung(Extended_List extendedList) : base(RoadSign.Instance)
        {
            InitializeComponent();
            DataContext = data = extendedList;
        }

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Save writes the values into the optional properties and persists the user settings.
            data.Save();
            base.OnOk(sender, e);
        }
    }
}
