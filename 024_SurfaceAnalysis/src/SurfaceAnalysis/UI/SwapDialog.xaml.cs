/*
 * Code-behind for the swap dialog, bound to a shared SwapSettings that the caller reads after the
 * dialog closes. Choosing another drawing fills the model's list of external surfaces, and OK
 * saves the mode choice before the base class closes the dialog.
 */
using AutoCAD.Extensions.Civil.UI;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.Civil.DatabaseServices;
using Microsoft.Win32;
using SurfaceAnalysis.Helper;
using SurfaceAnalysis.Model;
using System;
using System.Windows;
using System.Windows.Input;

namespace SurfaceAnalysis.UI
{
    public partial class SwapDialog : AddinBaseDialog
    {
        private SwapSettings _importModel;
        public SwapDialog(SwapSettings swapSettings) : base(SurfaceAnalysisAddin.Instance)
        {
            this._importModel = swapSettings;
            InitializeComponent();          
            this.DataContext = swapSettings;
        }

        private void Read_OtherDrawing(object sender, RoutedEventArgs e)
        {
            var openFileDialog = new OpenFileDialog()
            {
                Filter = "*.dwg|*.dwg",
                Title = "External Drawing ...",
                InitialDirectory = CivilHelper.GetDrawingPath()
            };
            var res = openFileDialog.ShowDialog();
            if (res == true)
            {
                try
                {
                    // The wait cursor is restored in finally, so a failed read still brings back
                    // the arrow; an error appears in a message box and leaves ExternalSurfaces
                    // unchanged, although ImportPath has already been set.
                    Mouse.OverrideCursor = Cursors.Wait;
                    _importModel.ImportPath = openFileDialog.FileName;
                    _importModel.ExternalSurfaces = CivilHelper.GetSurfaceFromDWG(_importModel.ImportPath);
                }

                catch (Exception exe)
                {
                    System.Windows.MessageBox.Show(exe.Message);
                }
                finally { Mouse.OverrideCursor = Cursors.Arrow; }
            }
            else return;
        }

        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            // Saving before base.OnOk keeps the mode choice even though the dialog closes next.
            _importModel.SaveSettings();
            base.OnOk(sender, e);
        }
    }
}
