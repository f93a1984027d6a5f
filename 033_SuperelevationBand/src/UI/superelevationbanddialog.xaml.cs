/*
 * Dialog for the RoCBuilder command. Its bindings read and write the given Settings, which the
 * command reads after the dialog closes with OK.
 */
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;
using System.Windows;
using System.Windows.Input;

namespace SuperelevationBand.UI
{
    public partial class SuperelevationBandDialog : AddinBaseDialog
    {
        private Settings _Settings;

        public SuperelevationBandDialog(Settings settings)
            : base(SuperelevationBandAddin.Instance)
        {
            InitializeComponent();
            // Binds the XAML controls to the Settings.
            DataContext = settings;
            _Settings = settings;
        }

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            base.OnOk(sender, e);
        }
    }
}
