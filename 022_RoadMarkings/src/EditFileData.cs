/*
 * A WPF dialog that loads a comma-separated data file into the bound RoadMarkingsFile, lets the
 * user add, delete or revert rows, and rewrites the whole file on save. Typ decides the layout: 1
 * reads two fields per row, 6 reads six, 8 reads eight, and any other value reads only the first
 * field. Typ also decides which of the four column sets is shown. The constructor must set
 * DataContext, Typ and Fullname before CreateData runs, because CreateData reads all three.
 * CreateData fills copydata as a snapshot of the rows, and btnchange_back restores the list from
 * that snapshot.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Linq;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Extensions;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace RoadMarkings
{
    /// <summary>
    /// Interaktionslogik für EditFileData.xaml
    /// </summary>
    public partial class EditFileData : AddinBaseDialog
    {
        public EditFileData(RoadMarkingsFile dataContext, string datei, int typ = 0) : base(RoadMarkings.Instance)
        {
            InitializeComponent();

            this.Loaded += (a, b) =>
            {
                System.Windows.Window Parent = System.Windows.Window.GetWindow(this);
            };

            this.DataContext = dataContext;
            // GetDialogData casts DataContext, so DataContext has to be assigned on the line
            // before.
            TrafficSignFile = this.GetDialogData;

            // The shared static CancelBinding maps ApplicationCommands.Stop onto this instance.
            CommandBindings.Add(EditFileData.CancelBinding);
            Typ = typ;
            Fullname = datei;

            copydata = new List<Zusatzdaten>();

            // The file is read right away, so an unreadable or missing file throws out of the
            // constructor.
            CreateData();
        }

        /// <summary>
        /// Auslesen der Daten aus der Datei und zuweisen an TrafficSignFile.ListStringData
        /// </summary>
        void CreateData()
        {
            // Clearing both lists lets CreateData run again without duplicating rows.
            copydata.Clear();

            TrafficSignFile.ListStringData.Clear();

            // All four flags are reset first, so exactly one column set ends up "Visible" for any
            // Typ.
            TrafficSignFile.VisibleWert1 = "Collapsed";
            TrafficSignFile.VisibleWert6 = "Collapsed";
            TrafficSignFile.VisibleWert8 = "Collapsed";
            TrafficSignFile.VisibleName = "Collapsed";

            switch (Typ)
            {
                case 1:
                    TrafficSignFile.VisibleWert1 = "Visible";
                    break;
                case 6:
                    TrafficSignFile.VisibleWert6 = "Visible";
                    break;
                case 8:
                    TrafficSignFile.VisibleWert8 = "Visible";
                    break;
                default:
                    TrafficSignFile.VisibleName = "Visible";
                    break;
            }

            using (var sr = new System.IO.StreamReader(Fullname, Encoding.UTF8))
            {
                var zeile = sr.ReadLine();    //erste Zeile Überschrift

                // An empty header1 means a Typ 0 save writes no second line, which matches the
                // read side.
                TrafficSignFile.header1 = "";

                if (Typ > 0)
                {
                    zeile = sr.ReadLine();    //zweite Zeile  
                    TrafficSignFile.header1 = zeile;

                    // The second line must contain a ':' and enough comma fields after the first
                    // colon. For example, "K:a,b,c" with Typ 1 gives data1 = [a,b,c] and Kopf1 =
                    // "b". Index 0 is never used.
                    string[] data1 = zeile.Split(dSplit)[1].Split(cSplit);
                    // Typ 8 fills Kopf1 to Kopf7, Typ 6 fills Kopf1 to Kopf5, and Typ 1 fills only
                    // Kopf1.
                    if (Typ > 6)
                    {
                        TrafficSignFile.Kopf7 = data1[7];
                        TrafficSignFile.Kopf6 = data1[6];
                    }
                    if (Typ > 1)
                    {
                        TrafficSignFile.Kopf5 = data1[5];
                        TrafficSignFile.Kopf4 = data1[4];
                        TrafficSignFile.Kopf3 = data1[3];
                        TrafficSignFile.Kopf2 = data1[2];
                    }
                    TrafficSignFile.Kopf1 = data1[1];
                }


                // Reads to the end of the file. Peek returns -1 once no characters remain.
                while (sr.Peek() >= 0)
                {
                    zeile = sr.ReadLine();
                    var data = zeile.Split(cSplit);//da erste Zeile die Überschrift
                    try
                    {
                        if (data == null) continue;
                        // Rows whose first field is empty, such as blank lines, are skipped.
                        if (data[0].Length <= 0) continue;
                        switch (Typ)
                        {
                            case 1:
                                if (data.Length < 2) continue;
                                // Separate instances go into copydata and the bound list, so
                                // editing a displayed row leaves the snapshot untouched.
                                copydata.Add(new Zusatzdaten(data[0], data[1]));
                                TrafficSignFile.ListStringData.Add(new Zusatzdaten(data[0], data[1]));
                                break;
                            case 6:
                                if (data.Length < 6) continue;
                                copydata.Add(new Zusatzdaten(data[0], data[1], data[2], data[3], data[4], data[5]));
                                TrafficSignFile.ListStringData.Add(new Zusatzdaten(data[0], data[1], data[2], data[3], data[4], data[5]));
                                break;
                            case 8:
                                if (data.Length < 1) continue;
                                // A row whose first field contains "##" is kept with only that
                                // field, and the remaining seven values are left empty.
                                if (data[0].Contains("##"))
                                {
                                    copydata.Add(new Zusatzdaten(data[0], "", "", "", "", "", "", ""));
                                    TrafficSignFile.ListStringData.Add(new Zusatzdaten(data[0], "", "", "", "", "", "", ""));
                                }
                                else
                                {
                                    string Breite = "";
                                    string Höhe = "";
                                    // Columns 6 and 7 are optional. A row with exactly six fields
                                    // keeps both as "", and a row with seven fields fills only
                                    // Breite. Fewer than six fields throws at data[5], and the
                                    // outer catch drops the row.
                                    try
                                    {
                                        Breite = data[6];
                                        Höhe = data[7];
                                    }
                                    catch { }
                                    copydata.Add(new Zusatzdaten(data[0], data[1], data[2], data[3], data[4], data[5], Breite, Höhe));
                                    TrafficSignFile.ListStringData.Add(new Zusatzdaten(data[0], data[1], data[2], data[3], data[4], data[5], Breite, Höhe));
                                }
                                break;
                            default:
                                if (data.Length < 1) continue;
                                copydata.Add(new Zusatzdaten(data[0]));
                                TrafficSignFile.ListStringData.Add(new Zusatzdaten(data[0]));
                                break;
                        }
                    }
                    catch 
                    {
                    }
                }
            }
        }

        #region Verwaltung
        private RoadMarkingsFile TrafficSignFile;
        private string Fullname;
        private List<Zusatzdaten> copydata;

        private int Typ;           //Typ der TrafficSign

        /// <summary>
        /// Fields within a row are separated by commas. The header line uses ':' before its comma
        /// list.
        /// </summary>
        private char[] cSplit = new char[] { ',' };
        private char[] dSplit = new char[] { ':' };

        public RoadMarkingsFile GetDialogData => (RoadMarkingsFile)DataContext;

        /// <summary>
        /// Called when the Ok button (or some other button) is pressed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The routed event information</param>
        public override void OnOk(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            base.OnOk(sender, e);
        }

        /// <summary>
        /// Called when a Cancel button is pressed or Esc is pressed
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">The routed event information</param>
        public override void OnCancel(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            base.OnCancel(sender, e);
        }

        /// <summary>
        /// The handler is shared by every dialog and casts the sender back to EditFileData. Setting
        /// DialogResult to false closes a dialog that was shown modally.
        /// </summary>
        public static CommandBinding CancelBinding = new CommandBinding(ApplicationCommands.Stop,
        (sender, _) => { ((EditFileData)sender).DialogResult = false; });

        /// <summary>
        /// speicher die Änderungen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        public void btnchange_save(object sender, RoutedEventArgs e)
        {
            ////Datei löschen
            if (System.IO.File.Exists(Fullname))
            {
                // Because the file is deleted first, the append-mode writer below starts from an
                // empty file.
                System.IO.File.Delete(Fullname);
            }

            bool zusatz = false;

            var datei = new System.IO.FileInfo(Fullname);

            using (var schreiber = new System.IO.StreamWriter(Fullname, true, Encoding.UTF8))//append
            {
                // The first line holds today's long date and the file name. CreateData reads this
                // line but discards it.
                schreiber.WriteLine(DateTime.Today.ToString("D") + "," + datei.Name);
                // header1 is written back only when Typ > 0, the same condition under which it was
                // read.
                if (Typ > 0)
                {
                    schreiber.WriteLine(TrafficSignFile.header1);
                }

                // Each row is written with the field count of its Typ, mirroring the parse in
                // CreateData. Rows use bare comma joins.
                foreach (var sinhalt in TrafficSignFile.ListStringData)
                {
                    switch (Typ)
                    {
                        case 6:
                            schreiber.WriteLine(sinhalt.Name + "," + sinhalt.Wert1 + "," + sinhalt.Wert2 + "," + sinhalt.Wert3 + "," + sinhalt.Wert4 + "," + sinhalt.Wert5);
                            break;
                        case 1:
                            // zusatz becomes true only for a Typ 1 save with at least one row.
                            zusatz = true;
                            schreiber.WriteLine(sinhalt.Name + "," + sinhalt.Wert1);
                            // Wert1 names a supplementary file in RoadMarkingsDirectory; an
                            // existing file is never overwritten, only a missing one is created
                            // with a dated header line when Wert1 is filled.
                            var dateiname = TrafficSignFile.RoadMarkingsDirectory + System.IO.Path.DirectorySeparatorChar + sinhalt.Wert1;
                            if (!string.IsNullOrWhiteSpace(sinhalt.Wert1) && !System.IO.File.Exists(dateiname))
                            {
                                using (var schreiber1 = new System.IO.StreamWriter(dateiname, true, Encoding.UTF8))//append
                                {
                                    schreiber1.WriteLine(DateTime.Today.ToString("D") + "," + sinhalt.Name);
                                }
                            }
                            break;
                        case 8:
                            schreiber.WriteLine(sinhalt.Name + "," + sinhalt.Wert1 + "," + sinhalt.Wert2 + "," + sinhalt.Wert3 + "," + sinhalt.Wert4 + "," + sinhalt.Wert5 +
                                "," + sinhalt.Wert6 + "," + sinhalt.Wert7);
                            break;
                        default:
                            schreiber.WriteLine(sinhalt.Name);
                            break;
                    }
                }
            }

            // The supplementary-file lists are refreshed only after a Typ 1 save, which is the
            // only case that can create new files.
            if (zusatz)
            {
                Autocad_Functions.GetZusatzdateien(TrafficSignFile.ListZusatzdateien, TrafficSignFile.Zusatzdateien);
            }
        }

        /// <summary>
        /// Rückgängig machen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        public void btnchange_back(object sender, RoutedEventArgs e)
        {
            // The list is refilled from the snapshot taken at load time, so new rows are dropped
            // and deleted rows return.
            TrafficSignFile.ListStringData.Clear();

            foreach (var data in copydata)
            {
                TrafficSignFile.ListStringData.Add(data);
            }
        }

        /// <summary>
        /// neuen Zusatz hinzufügen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        public void btnchange_new(object sender, RoutedEventArgs e)
        {
            // A new row has only an empty name. For Typ 1, 6 or 8 its other values are written as
            // empty fields on save.
            TrafficSignFile.ListStringData.Add(new Zusatzdaten(""));
        }

        /// <summary>
        /// Zusätze löschen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        public void btnchange_delete(object sender, RoutedEventArgs e)
        {
            // The first list view with a selection is used, checked in the order listView1,
            // listView2, listView6, listView8. If none has a selection, nothing is removed.
            var item = this.listView1;
            if (item.SelectedItems.Count <= 0) item = this.listView2;
            if (item.SelectedItems.Count <= 0) item = this.listView6;
            if (item.SelectedItems.Count <= 0) item = this.listView8;

            try
            {
                if (item.SelectedItems.Count > 0)
                {
                    // Counting down keeps the remaining indices valid if a removal also shrinks
                    // SelectedItems.
                    for (int i = item.SelectedItems.Count - 1; i >= 0; i--)
                    {
                        var z = (Zusatzdaten)item.SelectedItems[i];

                        for (int v = 0; v < TrafficSignFile.ListStringData.Count; v++)//alle löschen was es in ListZusatzdaten gibt
                        {
                            var zz = TrafficSignFile.ListStringData[v];
                            // Only the first entry that Equals the selected item is removed, so
                            // identical duplicates each need their own selection.
                            if (zz.Equals(z))
                            {
                                TrafficSignFile.ListStringData.Remove(zz);
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
    }
}
