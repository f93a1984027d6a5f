/*
 * Code-behind for the main bay dialog, which binds to the Settings object built by CreateBusBay
 * and changes it directly. The Add, Edit and Delete handlers keep the BusBayTypes list and the CSV
 * data in the chosen folder in step, and Add also stores its values as the defaults for the next
 * Add. The parameter buttons only swap the preview image. The pick-station button asks the drawing
 * for a station, and the folder button reloads the list from another folder. OnOk checks that an
 * alignment and a name are set before closing, then saves the dialog's choices as user settings
 * whether or not the window closes.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.Civil.DatabaseServices;
using BusBay.Model.Common;
using BusBay.Model.Model;
using BusBay.Properties;
using BusBay.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Win32;
using AutoCADApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using System.Windows.Forms;
using AutoCAD.Extensions.UI.Utilities;
using ObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using Property = Autodesk.AutoCAD.DatabaseServices.Property;

namespace BusBay.UI
{
    /// <summary>
    /// Interaction logic for BusBayDialog.xaml
    /// </summary>
    public partial class BusBayDialog : AddinBaseDialog
    {
        readonly Settings _settings;
        public BusBayDialog(Settings settings) : base(BusBayAddin.Instance)
        {
            // DataContext is set before InitializeComponent, so bindings resolve against the
            // settings as soon as the XAML loads.
            this.DataContext = settings;
            InitializeComponent();
            _settings = settings;
        }

        private void ClickDeleteButton(object sender, RoutedEventArgs e)
        {
            var type = _settings.SelectedBusBay;
            // Removes the bay from the list and from the CSV in the current folder, then selects
            // the first remaining bay, or null once the list is empty.
            _settings.BusBayTypes.Remove(type);
            BusBay.Model.Common.CSV.DeleteEntity(type, _settings.FolderDirectory);
            _settings.SelectedBusBay = _settings.BusBayTypes.FirstOrDefault();
        }
        private void ClickAddButton(object sender, RoutedEventArgs e)
        {
            var name = _settings.SelectedBusBay;
            // A new bay starts from the values of the last confirmed Add, which are kept in
            // Settings1.
            var bay = new BayDefination(Settings1.Default.AddName,Settings1.Default.AddR1,Settings1.Default.AddR2,Settings1.Default.AddR3,Settings1.Default.AddR4, Settings1.Default.Adda,Settings1.Default.Addl,Settings1.Default.Addb,Settings1.Default.Addt);
            var _AddDialogSettings = new AddEditDialog.ChangeTypSettings("Add New BusBay", "Add", bay);
            var dialog = new AddEditDialog(_AddDialogSettings);
            AutoCADApplication.ShowModalWindow(dialog);
            if (dialog.DialogResult == true)
            {
                // Duplicates are found with BayDefination.Equals. A duplicate is neither added to
                // the list nor written to the CSV, but its values still become the next Add
                // defaults.
                var n = _settings.BusBayTypes.Any(bb=>bb.Equals(_AddDialogSettings.Bay));
                if(!n)
                {
                    _settings.BusBayTypes.Add(_AddDialogSettings.Bay);
                    BusBay.Model.Common.CSV.AddEntity(_AddDialogSettings.Bay, _settings.FolderDirectory);
                }
                Settings1.Default.AddName = _AddDialogSettings.Bay.Name;
                Settings1.Default.AddR1 = _AddDialogSettings.Bay.R1;
                Settings1.Default.AddR2 = _AddDialogSettings.Bay.R2;
                Settings1.Default.AddR3 = _AddDialogSettings.Bay.R3;
                Settings1.Default.AddR4 = _AddDialogSettings.Bay.R4;
                Settings1.Default.Adda = _AddDialogSettings.Bay.a;
                Settings1.Default.Addl = _AddDialogSettings.Bay.l;
                Settings1.Default.Addb = _AddDialogSettings.Bay.b;
                Settings1.Default.Addt = _AddDialogSettings.Bay.t;
                Settings1.Default.Save();
                // Selects the last item: the new bay when one was added, or whatever was already
                // last when the entry was a duplicate.
                _settings.SelectedBusBay = _settings.BusBayTypes.LastOrDefault();
            }
        }
        private void ClickEditButton(object sender, RoutedEventArgs e)
        {
            var selection = _settings.SelectedBusBay;
            // The old field values are copied first because the dialog edits the selected object
            // itself.
            var name_R1 = selection.R1;
            var name_R2 = selection.R2;
            var name_R3 = selection.R3;
            var name_R4 = selection.R4;
            var name_a = selection.a;
            var name_b = selection.b;
            var name_l = selection.l;
            var name_t = selection.t;
            var name_Name = selection.Name;
            var _AddDialogSettings = new AddEditDialog.ChangeTypSettings("Edit BusBay", "Apply", _settings.SelectedBusBay);
            var dialog = new AddEditDialog(_AddDialogSettings);
            AutoCADApplication.ShowModalWindow(dialog);
            if (dialog.DialogResult == true)
            {

                // Rebuilt from the copies so that EditEntity receives the pre-edit values
                // alongside the edited bay. The arguments follow the constructor's order: name, R1
                // to R4, a, l, b, t.
                var oldname = new BayDefination(name_Name, name_R1, name_R2, name_R3, name_R4, name_a, name_l, name_b,
                    name_t);
                // This is the same object as the selection, now holding the new values.
                var result = _AddDialogSettings.Bay;
                BusBay.Model.Common.CSV.EditEntity(oldname, result, _settings.FolderDirectory);
            }
            else
            {
                // On cancel, every field is written back so edits made in the dialog don't stay in
                // the list.
                selection.Name = name_Name;
                selection.R1 = name_R1;
                selection.R2 = name_R2;
                selection.R3 = name_R3;
                selection.R4 = name_R4;
                selection.a = name_a;
                selection.l = name_l;
                selection.b = name_b;
                selection.t = name_t;
            }
        }

        private void ClickName(object sender, RoutedEventArgs e)
        {
            // This handler and the similar ones below only set ImageSource to one resource
            // picture, which changes the preview image; none of them changes bay data.
            _settings.ImageSource = Properties.Resources.Main.ToImageSource();
        }

        private void ClickR4(object sender, RoutedEventArgs e)
        {
            _settings.ImageSource = Properties.Resources.R4.ToImageSource();
        }

        private void ClickR3(object sender, RoutedEventArgs e)
        {
            _settings.ImageSource = Properties.Resources.R3.ToImageSource();
        }

        private void ClickR2(object sender, RoutedEventArgs e)
        {
            _settings.ImageSource = Properties.Resources.R2.ToImageSource();
        }

        private void ClickR1(object sender, RoutedEventArgs e)
        {
            _settings.ImageSource = Properties.Resources.R1.ToImageSource();
        }

        private void ClickPickStation(object sender, RoutedEventArgs e)
        {
            // With nothing selected, the first bay type is used so BusBayMain gets a definition;
            // an empty list still passes null.
            if (_settings.SelectedBusBay is null)
            {
                _settings.SelectedBusBay = _settings.BusBayTypes.FirstOrDefault();
            }
            var bb = new BusBayMain(_settings.SelectedBusBay, _settings.SelectedSide, _settings.PickedStation, _settings.SelectedDirection, _settings.MainAlignment, _settings.DynamicLink);
            var pos = bb.GetMouseStation(_settings);
            // The station is rounded to four decimals, for example 123.456789 becomes 123.4568.
            _settings.PickedStation = Math.Round(pos, 4);
        }
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            var alignment = _settings.MainAlignment;
            // Each failed check shows a message and keeps the window open, because base.OnOk runs
            // only when both checks pass.
            if (alignment.IsNull)
            {
                System.Windows.MessageBox.Show(Properties.Resources.ErrorAlignmentNotSelected);
            }
            else if(string.IsNullOrEmpty(_settings.AlignmentName))
            {
                System.Windows.MessageBox.Show(Properties.Resources.ErrorBusBayName);
            }
            else
            {
                base.OnOk(sender, e);
            }
            // The settings below are saved on every OK press, even when a check above failed and
            // the window stays open.
            Settings1.Default.AlignmentLayer = CivilHelper.GetLayerName(_settings.layerID);
            Settings1.Default.AlignmentStyle = _settings.AlignmentStyle;
            Settings1.Default.AlignmentLabelStyle = _settings.AlignmentLabelStyle;
            // Side, Direction and DynamicLink are stored as ints, and CreateBusBay passes them
            // straight back into Settings next time.
            Settings1.Default.Side = (int)_settings.SelectedSide;
            Settings1.Default.Direction = (int)_settings.SelectedDirection;
            Settings1.Default.DynamicLink = (int)_settings.DynamicLink;
            Settings1.Default.FolderDirectory = _settings.FolderDirectory;
            Settings1.Default.Save();
        }

        private void Clicka(object sender, RoutedEventArgs e)
        {
            _settings.ImageSource = Properties.Resources.a.ToImageSource();
        }

        private void Clickl(object sender, RoutedEventArgs e)
        {
            _settings.ImageSource = Properties.Resources.l.ToImageSource();
        }

        private void Clickb(object sender, RoutedEventArgs e)
        {
            _settings.ImageSource = Properties.Resources.b.ToImageSource();
        }

        private void Clickt(object sender, RoutedEventArgs e)
        {
            _settings.ImageSource = Properties.Resources.t.ToImageSource();
        }

        private void ClickChangeFolder(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            // The folder browser opens at the current folder.
            folderBrowserDialog.SelectedPath = _settings.FolderDirectory;
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _settings.FolderDirectory = folderBrowserDialog.SelectedPath;
                // The bay list is reloaded from the CSV in the newly chosen folder.
                _settings.BusBayFromCSV = BusBay.Model.Common.CSV.GetBusBays(folderBrowserDialog.SelectedPath);
                var match = _settings.BusBayFromCSV.Where(b=>b.Equals(_settings.SelectedBusBay)).Any();
                // If the current selection isn't in the new folder, it is added to both the loaded
                // list and that folder's CSV, so switching folders carries the selected bay along.
                if(!match && _settings.SelectedBusBay != null)
                {
                    _settings.BusBayFromCSV.Add(_settings.SelectedBusBay);
                    BusBay.Model.Common.CSV.AddEntity(_settings.SelectedBusBay, _settings.FolderDirectory);
                }
                // The selection is looked up again in the loaded list so that it refers to the
                // instance that will be in BusBayTypes.
                var newselectedbb = _settings.BusBayFromCSV.Where(s=>s.Equals(_settings.SelectedBusBay)).FirstOrDefault();
                // The old collection is cleared and then replaced. The selection is set last so
                // that it points into the new collection.
                _settings.BusBayTypes.Clear();
                _settings.BusBayTypes = new System.Collections.ObjectModel.ObservableCollection<BayDefination>(_settings.BusBayFromCSV);
                _settings.SelectedBusBay = newselectedbb;
            }
        }
    }

}
