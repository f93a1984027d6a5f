/*
 * A wizard dialog bound to a DialogData instance: Back and Next commands step through a tab
 * control, and pick buttons let the user select network parts in the drawing and keep the network
 * names in user settings.
 */
using AutoCAD.Extensions.Civil.ApplicationServices;
using AutoCAD.Extensions.UI.Dialogs;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace TELNERIO.StructureSketch
{
    /// <summary>
    /// Interaktionslogik für StructureSketchDialog.xaml
    /// </summary>
    public partial class StructureSketchDialog : MultiPageAddinBaseDialog
    {
        public DialogData DialogData;
        private readonly RatioInput ri = new();
        public StructureSketchDialog(DialogData dialogData) : base(StructureSketch.Instance)
        {
            var countr = ApplicationExtensions.Country;

            InitializeComponent();
            // The same object serves as the binding context and as the field the handlers write
            // to.
            DataContext = dialogData;
            DialogData = dialogData;
        }


        public override void CanBack(object sender, CanExecuteRoutedEventArgs e)
        {
            // Back is enabled only after the first tab.
            e.CanExecute = ((StructureSketchDialog)sender).tabControl.SelectedIndex > 0;
        }

        public override void CanNext(object sender, CanExecuteRoutedEventArgs e)
        {

            // Next stays enabled while the index is below 2, so stepping stops at the third tab.
            e.CanExecute = ((StructureSketchDialog)sender).tabControl.SelectedIndex < 2;
        }


        public override void OnBack(object sender, ExecutedRoutedEventArgs e)
        {
            // The decrement stays in range because CanBack disables Back at index 0.
            --((StructureSketchDialog)sender).tabControl.SelectedIndex;

        }

        public override void OnNext(object sender, ExecutedRoutedEventArgs e)
        {
            ++((StructureSketchDialog)sender).tabControl.SelectedIndex;
        }

        private void btn_pickHauptnetz_Click(object sender, RoutedEventArgs e)
        {
            var sNetWord = StructureData.PickStructure(Properties.Resources.HauptnetzWahl);

            // An empty string means the pick was cancelled or failed, so nothing is changed.
            if (sNetWord == string.Empty)
                return;

            // The main network name goes to both DialogData and settings, while the connection and
            // pressure line picks below go only to settings.
            DialogData.NetworkHead = sNetWord;
            Properties.Settings.Default.NetWorkHead = sNetWord;
        }


        private void btn_pickAnschlussnetz_Click(object sender, RoutedEventArgs e)
        {
            var sNetWord = StructureData.PickStructure(Properties.Resources.AnschlussnetzWahl);

            if (sNetWord == string.Empty)
                return;

            Properties.Settings.Default.NetWorkConnection = sNetWord;
        }

        private void btn_pickDruckleitung_Click(object sender, RoutedEventArgs e)
        {
            var sNetWord = StructureData.PickPressureLine(Properties.Resources.DruckleitungsnetzWahl);

            if (sNetWord == string.Empty)
                return;

            Properties.Settings.Default.DruckleitungConnection = sNetWord;
        }

        /// <summary>
        /// Saves the settings
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            CreateStructureSketch.SetSettings(true);
        }
    }


}
