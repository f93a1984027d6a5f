/*
 * Builds the WPF dialog inside AutoCAD where the user picks which drawing and Civil 3D objects go
 * into an OKSTRA XML export, and which OKSTRA type each one gets. The constructor gives the passed
 * ExportModel nine fresh row lists, binds the model as DataContext and has CreateDialog fill those
 * lists from the model's ...ToExport collections. Points, lines, hatches, texts, DGM and
 * embankments become flat rows; alignments, corridors and superelevation become trees. The click
 * handlers all work on that one shared model: bulk check and uncheck, bulk type changes through a
 * modal picker whose choice is also kept in user Settings, and choosing the export file and
 * database folder. OK has the model save its symbols before the base dialog's OK handling runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using OKSTRA.Model.Export;
using AutoCAD.Extensions.UI.Utilities;
using AutoCAD.Extensions.UI.Dialogs;
using System.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Data;
using TELNERIO.OKSTRA.UI.Properties;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using OKSTRA.Model.SettingsDataBase;
using OKSTRA.Model.Utilities;
using System.Windows.Input;
using Autodesk.AutoCAD.Geometry;
using HWND = System.IntPtr;
using System.IO;
using Autodesk.AutoCAD.Runtime;

namespace TELNERIO.OKSTRA.UI.UI
{
    /// <summary>
    /// Interaktionslogik für ExportDialog.xaml
    /// </summary>
    public partial class ExportDialog : AddinBaseDialog
    {
        /// <summary>
        /// The same instance that is set as DataContext, so every change the handlers make to its
        /// rows is the state the XAML bindings read.
        /// </summary>
        ExportModel _exportModel;
        /// <summary>
        /// The cast to the AutoCADAddin base type is needed because the base dialog constructor
        /// takes that type, while OkstraAddin.Instance is the concrete add-in.
        /// </summary>
        public ExportDialog(ExportModel exportModel) : base((AutoCAD.Extensions.UI.Runtime.AutoCADAddin)OkstraAddin.Instance)
        {
            // Each of the nine row lists is replaced with an empty list, so rows left on the model
            // by an earlier dialog are dropped and CreateDialog's duplicate checks start from
            // nothing.
            exportModel.PointsObjects = new List<ExportableObject>();
            exportModel.LinesObjects = new List<ExportableObject>();
            exportModel.HatchesObjects = new List<ExportableObject>();
            exportModel.TextsObjects = new List<ExportableObject>();
            exportModel.DGMObjects = new List<ExportableObject>();
            exportModel.AlignmentObjects = new List<ExportableObject>();
            exportModel.CorridorObjects = new List<ExportableObject>();
            exportModel.SEObjects = new List<ExportableObject>();
            exportModel.EmbankmentObjects = new List<ExportableObject>();
            // InitializeComponent must run before DataContext is set and the rows are built,
            // because it creates the XAML elements that the bindings attach to.
            InitializeComponent();
            DataContext = exportModel;
            _exportModel = exportModel;
            // CreateDialog fills the new lists; it depends on _exportModel having been stored on
            // the line above.
            CreateDialog();
        }

        /// <summary>
        /// Turns the model's raw export candidates into ExportableObject rows, one list per
        /// category. Flat categories (points, lines, hatches, texts, DGM, embankments) skip an
        /// entry whose key is already in the list, so the first one wins. For example, two lines on
        /// the same layer give a single line row. Alignments, corridors and superelevation are
        /// built as trees and are not de-duplicated. Each row's type choices default to the first
        /// entry of its collection, so those collections must not be empty, because First throws on
        /// an empty sequence.
        /// </summary>
        private void CreateDialog()
        {

            // Points are keyed by CodeName. The duplicate check scans the whole list for each
            // point, so this loop takes time in proportion to the number of points times the
            // number of rows.
            foreach (var point in _exportModel.PointsToExport)
            {
                if (!_exportModel.PointsObjects.Where(f => f.Name == point.CodeName).Any())
                {
                    // Only point rows get IsWithSymbol = true and a Description. The row's
                    // technical meaning list is the selected state's PointData, preselected from
                    // the point's own Fachbedeutung.
                    var cellContent = new ExportableObject(_exportModel.SelectedState.PointData, point.Fachbedeutung) { Name = point.CodeName, Description = point.Description, Icon = TELNERIO.OKSTRA.UI.Properties.Resources.point.ToImageSource(), IsWithSymbol = true };
                    _exportModel.PointsObjects.Add(cellContent);
                }
            }

            // Lines, hatches and texts are keyed by LayerName, so each row stands for a layer and
            // not for a single entity.
            foreach (var line in _exportModel.LinesToExport)
            {
                // Any() with this predicate is a linear search for an existing row with the same
                // layer name. When one is found, the later line is not given a row.
                if (!_exportModel.LinesObjects.Where(l => l.Name == line.LayerName).Any())
                {
                    var cellContent = new ExportableObject(_exportModel.SelectedState.LineData, line.Fachbedeutung) { Name = line.LayerName, Icon = TELNERIO.OKSTRA.UI.Properties.Resources.LineImg.ToImageSource() };
                    _exportModel.LinesObjects.Add(cellContent);
                }
            }

            foreach (var hatch in _exportModel.HatchesToExport)
            {
                if (!_exportModel.HatchesObjects.Where(h => h.Name == hatch.LayerName).Any())
                {
                    var cellContent = new ExportableObject(_exportModel.SelectedState.HatchData, hatch.Fachbedeutung) { Name = hatch.LayerName, Icon = TELNERIO.OKSTRA.UI.Properties.Resources.HatchImg.ToImageSource() };
                    _exportModel.HatchesObjects.Add(cellContent);
                }
            }

            foreach (var text in _exportModel.TextsToExport)
            {
                if (!_exportModel.TextsObjects.Where(h => h.Name == text.LayerName).Any())
                {
                    var cellContent = new ExportableObject(_exportModel.SelectedState.TextData, text.Fachbedeutung) { Name = text.LayerName, Icon = TELNERIO.OKSTRA.UI.Properties.Resources.texticon.ToImageSource() };
                    _exportModel.TextsObjects.Add(cellContent);
                }
            }

            // DGM rows are keyed by Name and carry two technical meaning slots, one per DGM
            // Fachbedeutung picker below.
            foreach (var dgm in _exportModel.DGMToExport)
            {
                if (!_exportModel.DGMObjects.Where(h => h.Name == dgm.Name).Any())
                {
                    // Both slots draw on PointData and preselect its first entry, so PointData
                    // must hold at least one element or First throws. The breakline handler also
                    // draws on PointData and writes to the second slot.
                    var cellContent = new ExportableObject(_exportModel.SelectedState.PointData, _exportModel.SelectedState.PointData.First(), _exportModel.SelectedState.PointData, _exportModel.SelectedState.PointData.First())
                    {
                        Name = dgm.Name,
                        Description = dgm.Description,
                        OkstraTypes = _exportModel.OkstraDGMTypesCollection.ToList(),
                        SelectedOkstraType = _exportModel.OkstraDGMTypesCollection.First(),
                        Icon = TELNERIO.OKSTRA.UI.Properties.Resources.dgm.ToImageSource()
                    };
                    _exportModel.DGMObjects.Add(cellContent);
                }
            }

            // Alignments are grouped by their C3DType, and each group becomes a root row with the
            // alignments beneath it and their profiles beneath those.
            var aligmentByType = _exportModel.AlignmentToExport.GroupBy(a => a.C3DType);

            foreach (var alg in aligmentByType)
            {
                // The root is only a heading for the type group. All three type columns are hidden
                // on it, so no OKSTRA type can be picked at that level.
                ExportableObject root = new ExportableObject()
                {
                    Name = _exportModel.AlignmentToExport.First(f => f.C3DType == alg.Key).C3DType.GetDescription(),
                    Visibility1 = System.Windows.Visibility.Hidden,
                    Visibility2 = System.Windows.Visibility.Hidden,
                    Visibility3 = System.Windows.Visibility.Hidden,
                    IsExpanded = true,
                    Icon = Properties.Resources.alignmenthell.ToImageSource()
                };
                foreach (var a in alg)
                {
                    // An alignment row uses all three type slots: slot 0 is the alignment type,
                    // slot 1 the network function (Netz) and slot 2 the street category. The
                    // handlers ChangeAchseType, ChangeAlgNetz and ChangeAlgCat each write to one
                    // of these slots.
                    ExportableObject cellContent = new ExportableObject(root)
                    {
                        Name = a.Name,
                        Description = a.Description,
                        OkstraTypes = _exportModel.OkstraAlignmentTypesCollection.ToList(),
                        SelectedOkstraType = _exportModel.OkstraAlignmentTypesCollection.First(),
                        OkstraTypes1 = _exportModel.OkstraNetzCollection.ToList(),
                        SelectedOkstraType1 = _exportModel.OkstraNetzCollection.First(),
                        OkstraTypes2 = _exportModel.StreetCatgryCollection.ToList(),
                        SelectedOkstraType2 = _exportModel.StreetCatgryCollection.First(),
                        Icon = Properties.Resources.alignmenthell.ToImageSource(),
                        IsExpanded = a.Profiles.Count > 0
                    };
                    // Each profile becomes a grandchild whose only visible type column is slot 0,
                    // the profile type. Visibility2 and Visibility3 hide the other two.
                    foreach (var p in a.Profiles)
                    {
                        ExportableObject childContent = new ExportableObject(cellContent)
                        {
                            Name = p.Name,
                            Description = p.Description,
                            OkstraTypes = _exportModel.OkstraProfileTypesCollection.ToList(),
                            SelectedOkstraType = _exportModel.OkstraProfileTypesCollection.First(),
                            Icon = p.ProfileType == ProfileType.FG ? Properties.Resources.profile.ToImageSource() : Properties.Resources.gelaende.ToImageSource(),
                            IsExpanded = true,
                            Visibility2 = System.Windows.Visibility.Hidden,
                            Visibility3 = System.Windows.Visibility.Hidden
                        };
                        cellContent.ChildObjects.Add(childContent);
                    }
                    root.ChildObjects.Add(cellContent);
                }
                _exportModel.AlignmentObjects.Add(root);
            }


            // Each corridor gives a three-level tree: the corridor, its baselines, and the code
            // names beneath each baseline.
            foreach (var c in _exportModel.CorridorToExport)
            {
                var root = new ExportableObject()
                {
                    Name = c.Name,
                    Visibility1 = System.Windows.Visibility.Hidden,
                    IsExpanded = true,
                    Icon = Properties.Resources.corridor.ToImageSource(),
                };
                foreach (var b in c.Baselines)
                {
                    var cc = new ExportableObject()
                    {
                        Name = b.BaseLineName,
                        Visibility1 = System.Windows.Visibility.Hidden,
                        IsExpanded = true,
                        Icon = Properties.Resources.alignmenthell.ToImageSource()
                    };
                    // The code names come from the corridor (c.CodeNames) and not from the
                    // baseline, so each baseline gets the same full list. For example, a corridor
                    // with 2 baselines and 3 code names gives 6 cross-section rows.
                    foreach (var cn in c.CodeNames)
                    {
                        // A code name row is the only corridor level with a type column.
                        // ChangeArtCross writes the cross-section type to these rows at depth 2.
                        var ccc = new ExportableObject()
                        {
                            Name = cn,
                            IsExpanded = true,
                            Icon = Properties.Resources.querschnitt.ToImageSource(),
                            OkstraTypes = _exportModel.CrossSectionTypsCollection.ToList(),
                            SelectedOkstraType = _exportModel.CrossSectionTypsCollection.First()
                        };
                        cc.ChildObjects.Add(ccc);
                    }
                    root.ChildObjects.Add(cc);
                }
                _exportModel.CorridorObjects.Add(root);
            }

            // Each superelevation helper becomes a root named after its alignment, with one child
            // per offset lane. Columns 1 and 2 are hidden on the root.
            foreach (ExportableSuperelevation helper in _exportModel.SEToExport)
            {
                ExportableObject root = new ExportableObject()
                {
                    Name = helper.AlignmentName,
                    Visibility1 = System.Windows.Visibility.Hidden,
                    Visibility2 = System.Windows.Visibility.Hidden,
                    IsExpanded = true,
                    Icon = Properties.Resources.alignmenthell.ToImageSource(),
                };
                foreach (var s in helper.OffsetAlignmentData)
                {
                    // On a lane row, slot 0 lists the keys of all alignments in sorted order, and
                    // slot 1 lists the lane types that ChangeArtSpur writes to.
                    ExportableObject objCkild = new ExportableObject()
                    {
                        Name = s.SpurName,
                        Description = s.OkstraSpurNumber.ToString(),
                        OkstraTypes = helper.AllAlignments.OrderBy(a => a.Key).Select(a => a.Key).ToList(),
                        SelectedOkstraType = helper.AllAlignments.OrderBy(a => a.Key).Select(a => a.Key).ToList().FirstOrDefault(),
                        Visibility1 = s.SpurC3D == SpurMapping.Keine ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible,
                        IsReadOnly = s.SpurC3D == SpurMapping.Achselage,
                        IsExpanded = true,
                        Icon = TELNERIO.OKSTRA.UI.Properties.Resources.SE.ToImageSource(),
                        OkstraTypes1 = _exportModel.SpurTypsCollection.ToList(),
                        SelectedOkstraType1 = s.OkstraSpurNumber == (int)SpurMapping.Keine ? _exportModel.SpurTypsCollection.First(a => a.Contains("30")) : _exportModel.SpurTypsCollection.First()
                    };
                    root.ChildObjects.Add(objCkild);
                }
                _exportModel.SEObjects.Add(root);
            }

            // Embankments are de-duplicated by Name. They are the only flat category that uses an
            // OKSTRA type slot instead of a technical meaning list.
            foreach (var emb in _exportModel.EmbankmentToExport)
            {
                if (!_exportModel.EmbankmentObjects.Where(h => h.Name == emb.Name).Any())
                {
                    var cellContent = new ExportableObject() {  Name = emb.Name, OkstraTypes = _exportModel.OkstraEmbankmentTypesCollection.ToList(), SelectedOkstraType = _exportModel.OkstraEmbankmentTypesCollection.First(), Icon = TELNERIO.OKSTRA.UI.Properties.Resources.Embankment.ToImageSource() };
                    _exportModel.EmbankmentObjects.Add(cellContent);
                }
            }
        }

        /// <summary>
        /// Lets the user pick the XML target. The dialog opens on the current ExportPath's folder
        /// and file name. Cancelling leaves ExportPath unchanged.
        /// </summary>
        private void SaveAs_Click(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new System.Windows.Forms.SaveFileDialog
            {
                Title = "Exportieren nach...",
                Filter = "*.xml|*.xml",
                FileName = System.IO.Path.GetFileName(_exportModel.ExportPath)
            };

            // InitialDirectory is only set when that folder exists. With a null or folderless
            // ExportPath, GetDirectoryName gives null and Directory.Exists returns false, so the
            // system default folder is used.
            if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(_exportModel.ExportPath)))
            {
                saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(_exportModel.ExportPath);
            }

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _exportModel.ExportPath = saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Checks the top-level rows of all nine lists. In the alignment, corridor and
        /// superelevation trees only the roots are set here, so nested rows change only through
        /// ExportableObject's own handling of IsChecked.
        /// </summary>
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            foreach (var p in _exportModel.PointsObjects)
            {
                p.IsChecked = true;
            }

            foreach (var l in _exportModel.LinesObjects)
            {
                l.IsChecked = true;
            }

            foreach (var h in _exportModel.HatchesObjects)
            {
                h.IsChecked = true;
            }

            foreach (var h in _exportModel.TextsObjects)
            {
                h.IsChecked = true;
            }

            foreach (var h in _exportModel.DGMObjects)
            {
                h.IsChecked = true;
            }

            foreach (var h in _exportModel.AlignmentObjects)
            {
                h.IsChecked = true;
            }

            foreach (var h in _exportModel.CorridorObjects)
            {
                h.IsChecked = true;
            }

            foreach (var h in _exportModel.SEObjects)
            {
                h.IsChecked = true;
            }

            foreach (var h in _exportModel.EmbankmentObjects)
            {
                h.IsChecked = true;
            }
        }

        /// <summary>
        /// The counterpart of SelectAll: it clears IsChecked on the same top-level rows of all nine
        /// lists.
        /// </summary>
        private void UnSelectAll(object sender, RoutedEventArgs e)
        {
            foreach (var p in _exportModel.PointsObjects)
            {
                p.IsChecked = false;
            }

            foreach (var l in _exportModel.LinesObjects)
            {
                l.IsChecked = false;
            }

            foreach (var h in _exportModel.HatchesObjects)
            {
                h.IsChecked = false;
            }

            foreach (var h in _exportModel.TextsObjects)
            {
                h.IsChecked = false;
            }

            foreach (var h in _exportModel.DGMObjects)
            {
                h.IsChecked = false;
            }

            foreach (var h in _exportModel.AlignmentObjects)
            {
                h.IsChecked = false;
            }

            foreach (var h in _exportModel.CorridorObjects)
            {
                h.IsChecked = false;
            }

            foreach (var h in _exportModel.SEObjects)
            {
                h.IsChecked = false;
            }

            foreach (var h in _exportModel.EmbankmentObjects)
            {
                h.IsChecked = false;
            }
        }

        /// <summary>
        /// Opens the technical meaning picker for points, applies the choice to every checked point
        /// row and stores it as the new default. The picker preselects the PointData entry whose
        /// Fachbedeutung matches the stored setting. If nothing matches, FirstOrDefault passes null
        /// and nothing is preselected.
        /// </summary>
        private void ChangePointsFachData(object sender, RoutedEventArgs e)
        {
            var lastSelectedPoint = _exportModel.SelectedState.PointData.FirstOrDefault(t => t.Fachbedeutung == Settings.Default.SelectedPointType);
            var changeTypSettings = new TypeDialog.ChangeTypSettings(_exportModel.SelectedState.PointData, lastSelectedPoint, "OKSTRA®-Typ Punkte", "OKSTRA®-Typ Punkte");
            TypeDialog typeDialog = new TypeDialog(changeTypSettings);

            // ShowModalWindow blocks until the picker closes, so changeTypSettings.SelectedTyp can
            // be read right after it returns.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);

            // A cancelled picker returns here, before any row or setting has been changed.
            if (typeDialog.DialogResult == false)
            {
                return;
            }

            foreach (var p in _exportModel.PointsObjects)
            {
                // Unchecked rows keep their current meaning, so the user narrows the change by
                // checking rows first.
                if (!p.IsChecked)
                    continue;

                p.SelectedFachbedeutung = changeTypSettings.SelectedTyp;
                // The row's filter text is reset along with its new meaning.
                p.FilterTextFach = "";
            }

            // The choice is written and saved to user Settings, so the next time this picker opens
            // it preselects the same meaning.
            Settings.Default.SelectedPointType = changeTypSettings.SelectedTyp.Fachbedeutung;
            Settings.Default.Save();
        }
        /// <summary>
        /// Same flow as ChangePointsFachData, but for line rows, with LineData as the choices and
        /// SelectedLineType as the stored default.
        /// </summary>
        private void ChangeLinesFachData(object sender, RoutedEventArgs e)
        {
            var lastSelectedLine = _exportModel.SelectedState.LineData.FirstOrDefault(t => t.Fachbedeutung == Settings.Default.SelectedLineType);
            var changeTypSettings = new TypeDialog.ChangeTypSettings(_exportModel.SelectedState.LineData, lastSelectedLine, "OKSTRA®-Typ Linien", "OKSTRA®-Typ Linien");
            TypeDialog typeDialog = new TypeDialog(changeTypSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);

            if (typeDialog.DialogResult == false)
            {
                return;
            }

            foreach (var p in _exportModel.LinesObjects)
            {
                if (!p.IsChecked)
                    continue;

                p.SelectedFachbedeutung = changeTypSettings.SelectedTyp;
                p.FilterTextFach = "";
            }

            Settings.Default.SelectedLineType = changeTypSettings.SelectedTyp.Fachbedeutung;
            Settings.Default.Save();
        }
        /// <summary>
        /// Same flow for hatch rows, with HatchData as the choices and SelectedHatchType as the
        /// stored default.
        /// </summary>
        private void ChangeHatcesFachData(object sender, RoutedEventArgs e)
        {
            var lastSelectedHatch = _exportModel.SelectedState.HatchData.FirstOrDefault(t => t.Fachbedeutung == Settings.Default.SelectedHatchType);
            var changeTypSettings = new TypeDialog.ChangeTypSettings(_exportModel.SelectedState.HatchData, lastSelectedHatch, "OKSTRA®-Typ Fläche", "OKSTRA®-Typ Fläche");
            TypeDialog typeDialog = new TypeDialog(changeTypSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);

            if (typeDialog.DialogResult == false)
            {
                return;
            }

            foreach (var p in _exportModel.HatchesObjects)
            {
                if (!p.IsChecked)
                    continue;

                p.SelectedFachbedeutung = changeTypSettings.SelectedTyp;
                p.FilterTextFach = "";
            }

            Settings.Default.SelectedHatchType = changeTypSettings.SelectedTyp.Fachbedeutung;
            Settings.Default.Save();
        }
        /// <summary>
        /// Same flow for text rows, with TextData as the choices and SelectedTextType as the stored
        /// default.
        /// </summary>
        private void ChangeTextFachData(object sender, RoutedEventArgs e)
        {
            var lastSelectedText = _exportModel.SelectedState.TextData.FirstOrDefault(t => t.Fachbedeutung == Settings.Default.SelectedTextType);
            var changeTypSettings = new TypeDialog.ChangeTypSettings(_exportModel.SelectedState.TextData, lastSelectedText, "OKSTRA®-Typ Texte", "OKSTRA®-Typ Texte");
            TypeDialog typeDialog = new TypeDialog(changeTypSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);

            if (typeDialog.DialogResult == false)
            {
                return;
            }

            foreach (var p in _exportModel.TextsObjects)
            {
                if (!p.IsChecked)
                    continue;

                p.SelectedFachbedeutung = changeTypSettings.SelectedTyp;
                p.FilterTextFach = "";
            }

            Settings.Default.SelectedTextType = changeTypSettings.SelectedTyp.Fachbedeutung;
            Settings.Default.Save();
        }
        /// <summary>
        /// Sets the first technical meaning slot of checked DGM rows (the DGM points) from
        /// PointData, remembered as SelectedDgmPointType.
        /// </summary>
        private void ChangeDGMpointFachData(object sender, RoutedEventArgs e)
        {
            var lastSelectedLine = _exportModel.SelectedState.PointData.FirstOrDefault(t => t.Fachbedeutung == Settings.Default.SelectedDgmPointType);
            var changeTypSettings = new TypeDialog.ChangeTypSettings(_exportModel.SelectedState.PointData, lastSelectedLine, "OKSTRA®-Typ DGM-Punkte", "OKSTRA®-Typ DGM-Punkte");
            TypeDialog typeDialog = new TypeDialog(changeTypSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);

            if (typeDialog.DialogResult == false)
            {
                return;
            }

            foreach (var p in _exportModel.DGMObjects)
            {
                if (!p.IsChecked)
                    continue;

                p.SelectedFachbedeutung = changeTypSettings.SelectedTyp;
                p.FilterTextFach = "";
            }

            Settings.Default.SelectedDgmPointType = changeTypSettings.SelectedTyp.Fachbedeutung;
            Settings.Default.Save();
        }
        /// <summary>
        /// Sets the second slot of checked DGM rows (SelectedFachbedeutung1 and FilterTextFach1),
        /// which is used for breaklines. The choices are still PointData, matching what
        /// CreateDialog gave that slot. The default is remembered as SelectedDgmBreakLineType.
        /// </summary>
        private void ChangeDGMbreaklineFachData(object sender, RoutedEventArgs e)
        {
            var lastSelectedLine = _exportModel.SelectedState.PointData.FirstOrDefault(t => t.Fachbedeutung == Settings.Default.SelectedDgmBreakLineType);
            var changeTypSettings = new TypeDialog.ChangeTypSettings(_exportModel.SelectedState.PointData, lastSelectedLine, "OKSTRA®-Typ DGM-Bruchkanten", "OKSTRA®-Typ DGM-Bruchkanten");
            TypeDialog typeDialog = new TypeDialog(changeTypSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(typeDialog);

            if (typeDialog.DialogResult == false)
            {
                return;
            }

            foreach (var p in _exportModel.DGMObjects)
            {
                if (!p.IsChecked)
                    continue;

                p.SelectedFachbedeutung1 = changeTypSettings.SelectedTyp;
                p.FilterTextFach1 = "";
            }

            Settings.Default.SelectedDgmBreakLineType = changeTypSettings.SelectedTyp.Fachbedeutung;
            Settings.Default.Save();
        }
        /// <summary>
        /// Picks one OKSTRA DGM type from a table dialog and gives it to every checked DGM row. The
        /// stored default is found by Equals, so a stored value that is no longer in the collection
        /// leaves nothing preselected.
        /// </summary>
        private void ChangeDGMType(object sender, RoutedEventArgs e)
        {
            TableSettings tableSettings = new TableSettings();
            // CollectionView wraps the model's collection for the table dialog. The dialog writes
            // its choice back to tableSettings.Item, which is read after it closes.
            tableSettings.Items = new CollectionView(_exportModel.OkstraDGMTypesCollection);
            tableSettings.Item = _exportModel.OkstraDGMTypesCollection.FirstOrDefault(t => t.Equals(Settings.Default.SelectedDgmType));
            tableSettings.Header = "OKSTRA®-Typ DGM";
            tableSettings.ToolTip = "OKSTRA®-Typ DGM";

            TableDialog dialog = new TableDialog(tableSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dialog);

            if (dialog.DialogResult == false)
            {
                return;
            }

            foreach (var p in _exportModel.DGMObjects)
            {
                if (!p.IsChecked)
                    continue;

                p.SelectedOkstraType = tableSettings.Item;
            }

            Settings.Default.SelectedDgmType = tableSettings.Item;
            Settings.Default.Save();
        }
        /// <summary>
        /// Sets the alignment type (slot 0) on checked alignment rows. Only the depth-1 rows under
        /// each type root are visited, which suits the roots because their type columns are hidden.
        /// </summary>
        private void ChangeAchseType(object sender, RoutedEventArgs e)
        {
            TableSettings tableSettings = new TableSettings();
            tableSettings.Items = new CollectionView(_exportModel.OkstraAlignmentTypesCollection);
            tableSettings.Item = _exportModel.OkstraAlignmentTypesCollection.FirstOrDefault(t => t.Equals(Settings.Default.SelectedAligType));
            tableSettings.Header = "OKSTRA®-Typ Achse";
            tableSettings.ToolTip = "OKSTRA®-Typ Achse";

            TableDialog dialog = new TableDialog(tableSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dialog);

            if (dialog.DialogResult == false)
            {
                return;
            }

            foreach (var row in _exportModel.AlignmentObjects)
            {
                foreach (var cell in row.ChildObjects)
                {
                    if (!cell.IsChecked)
                        continue;

                    cell.SelectedOkstraType = tableSettings.Item;
                }
            }

            Settings.Default.SelectedAligType = tableSettings.Item;
            Settings.Default.Save();
        }
        /// <summary>
        /// Sets the profile type on checked profile rows, which sit two levels down: type root,
        /// then alignment, then profile.
        /// </summary>
        private void ChangeprofileType(object sender, RoutedEventArgs e)
        {
            TableSettings tableSettings = new TableSettings();
            tableSettings.Items = new CollectionView(_exportModel.OkstraProfileTypesCollection);
            tableSettings.Item = _exportModel.OkstraProfileTypesCollection.FirstOrDefault(t => t.Equals(Settings.Default.SelectedProfType));
            tableSettings.Header = "OKSTRA®-Typ Gradiente";
            tableSettings.ToolTip = "OKSTRA®-Typ Gradiente";

            TableDialog dialog = new TableDialog(tableSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dialog);

            if (dialog.DialogResult == false)
            {
                return;
            }

            foreach (var row in _exportModel.AlignmentObjects)
            {
                foreach (var cell in row.ChildObjects)
                {
                    foreach (var child in cell.ChildObjects)
                    {
                        if (!child.IsChecked)
                            continue;

                        child.SelectedOkstraType = tableSettings.Item;
                    }
                }
            }

            Settings.Default.SelectedProfType = tableSettings.Item;
            Settings.Default.Save();
        }
        /// <summary>
        /// Writes the chosen network function to slot 1 (SelectedOkstraType1) of checked alignment
        /// rows, the slot CreateDialog filled from OkstraNetzCollection.
        /// </summary>
        private void ChangeAlgNetz(object sender, RoutedEventArgs e)
        {
            TableSettings tableSettings = new TableSettings();
            tableSettings.Items = new CollectionView(_exportModel.OkstraNetzCollection);
            tableSettings.Item = _exportModel.OkstraNetzCollection.FirstOrDefault(t => t.Equals(Settings.Default.SelectedAlgNetzType));
            tableSettings.Header = "OKSTRA®-Typ Netzfunktion";
            tableSettings.ToolTip = "OKSTRA®-Typ Netzfunktion";

            TableDialog dialog = new TableDialog(tableSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dialog);

            if (dialog.DialogResult == false)
            {
                return;
            }

            foreach (var row in _exportModel.AlignmentObjects)
            {
                foreach (var cell in row.ChildObjects)
                {
                    if (!cell.IsChecked)
                        continue;

                    cell.SelectedOkstraType1 = tableSettings.Item;
                }
            }

            Settings.Default.SelectedAlgNetzType = tableSettings.Item;
            Settings.Default.Save();
        }
        /// <summary>
        /// Writes the chosen street category to slot 2 (SelectedOkstraType2) of checked alignment
        /// rows.
        /// </summary>
        private void ChangeAlgCat(object sender, RoutedEventArgs e)
        {
            TableSettings tableSettings = new TableSettings();
            tableSettings.Items = new CollectionView(_exportModel.StreetCatgryCollection);
            tableSettings.Item = _exportModel.StreetCatgryCollection.FirstOrDefault(t => t.Equals(Settings.Default.SelectedAlgCatgType));
            tableSettings.Header = "OKSTRA®-Typ Straßenkategorie";
            tableSettings.ToolTip = "OKSTRA®-Typ Straßenkategorie";

            TableDialog dialog = new TableDialog(tableSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dialog);

            if (dialog.DialogResult == false)
            {
                return;
            }

            foreach (var row in _exportModel.AlignmentObjects)
            {
                foreach (var cell in row.ChildObjects)
                {
                    if (!cell.IsChecked)
                        continue;

                    cell.SelectedOkstraType2 = tableSettings.Item;
                }
            }

            Settings.Default.SelectedAlgCatgType = tableSettings.Item;
            Settings.Default.Save();
        }
        /// <summary>
        /// Sets the cross-section type on checked code name rows, at depth 2 of the corridor trees
        /// (corridor, then baseline, then code name).
        /// </summary>
        private void ChangeArtCross(object sender, RoutedEventArgs e)
        {
            TableSettings tableSettings = new TableSettings();
            tableSettings.Items = new CollectionView(_exportModel.CrossSectionTypsCollection);
            tableSettings.Item = _exportModel.CrossSectionTypsCollection.FirstOrDefault(t => t.Equals(Settings.Default.SelectedCrossSectionType));
            tableSettings.Header = "OKSTRA®-Typ Profilline";
            tableSettings.ToolTip = "OKSTRA®-Typ Profilline";

            TableDialog dialog = new TableDialog(tableSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dialog);

            if (dialog.DialogResult == false)
            {
                return;
            }

            foreach (var row in _exportModel.CorridorObjects)
            {
                foreach (var cell in row.ChildObjects)
                {
                    foreach (var child in cell.ChildObjects)
                    {
                        if (!child.IsChecked)
                            continue;

                        child.SelectedOkstraType = tableSettings.Item;
                    }
                }
            }

            Settings.Default.SelectedCrossSectionType = tableSettings.Item;
            Settings.Default.Save();
        }
        /// <summary>
        /// Sets the lane type on checked superelevation lane rows, which are the direct children of
        /// each alignment root.
        /// </summary>
        private void ChangeArtSpur(object sender, RoutedEventArgs e)
        {
            TableSettings tableSettings = new TableSettings();
            tableSettings.Items = new CollectionView(_exportModel.SpurTypsCollection);
            tableSettings.Item = _exportModel.SpurTypsCollection.FirstOrDefault(t => t.Equals(Settings.Default.SelectedSpurType));
            tableSettings.Header = "OKSTRA®-Typ Spur";
            tableSettings.ToolTip = "OKSTRA®-Typ Spur";

            TableDialog dialog = new TableDialog(tableSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dialog);

            if (dialog.DialogResult == false)
            {
                return;
            }

            foreach (var row in _exportModel.SEObjects)
            {
                foreach (var cell in row.ChildObjects)
                {
                    if (!cell.IsChecked)
                        continue;

                    // This writes to SelectedOkstraType1, since the lane types were put in slot 1
                    // (OkstraTypes1).
                    cell.SelectedOkstraType1 = tableSettings.Item;
                }
            }

            Settings.Default.SelectedSpurType = tableSettings.Item;
            Settings.Default.Save();
        }
        /// <summary>
        /// Sets the embankment type on checked embankment rows. These are flat, so only the
        /// top-level list is visited.
        /// </summary>
        private void ChangeEmbankmentType(object sender, RoutedEventArgs e)
        {
            TableSettings tableSettings = new TableSettings();
            tableSettings.Items = new CollectionView(_exportModel.OkstraEmbankmentTypesCollection);
            tableSettings.Item = _exportModel.OkstraEmbankmentTypesCollection.FirstOrDefault(t => t.Equals(Settings.Default.SelectedEmbankmentType));
            tableSettings.Header = "OKSTRA®-Typ Böschung";
            tableSettings.ToolTip = "OKSTRA®-Typ Böschung";

            TableDialog dialog = new TableDialog(tableSettings);

            Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dialog);

            if (dialog.DialogResult == false)
            {
                return;
            }

            foreach (var row in _exportModel.EmbankmentObjects)
            {
                if (!row.IsChecked)
                    continue;

                row.SelectedOkstraType = tableSettings.Item;
            }

            Settings.Default.SelectedEmbankmentType = tableSettings.Item;
            Settings.Default.Save();
        }

        /// <summary>
        /// Check and uncheck handlers for one category each. Like SelectAll, they touch only the
        /// top-level rows of their list.
        /// </summary>
        private void CheckAllPoints(object sender, RoutedEventArgs e)
        {
            foreach(var root in _exportModel.PointsObjects)
            {
                root.IsChecked = true;
            }
        }
        private void UnCheckAllPoints(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.PointsObjects)
            {
                root.IsChecked = false;
            }
        }
        private void CheckAllLines(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.LinesObjects)
            {
                root.IsChecked = true;
            }
        }
        private void UnCheckAllLine(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.LinesObjects)
            {
                root.IsChecked = false;
            }
        }
        private void CheckAllHatches(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.HatchesObjects)
            {
                root.IsChecked = true;
            }
        }
        private void UnCheckAllHatches(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.HatchesObjects)
            {
                root.IsChecked = false;
            }
        }
        private void CheckAllText(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.TextsObjects)
            {
                root.IsChecked = true;
            }
        }
        private void UnCheckAllText(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.TextsObjects)
            {
                root.IsChecked = false;
            }
        }
        private void CheckAllDGM(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.DGMObjects)
            {
                root.IsChecked = true;
            }
        }
        private void UnCheckAllDGM(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.DGMObjects)
            {
                root.IsChecked = false;
            }
        }
        /// <summary>
        /// For alignments, corridors and superelevation these are the tree roots. Their nested rows
        /// are not set directly here.
        /// </summary>
        private void CheckAllAlignment(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.AlignmentObjects)
            {
                root.IsChecked = true;
            }
        }
        private void UnCheckAllAlignment(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.AlignmentObjects)
            {
                root.IsChecked = false;
            }
        }
        private void CheckAllCorridor(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.CorridorObjects)
            {
                root.IsChecked = true;
            }
        }
        private void UnCheckAllCorridor(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.CorridorObjects)
            {
                root.IsChecked = false;
            }
        }

        private void CheckAllSE(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.SEObjects)
            {
                root.IsChecked = true;
            }
        }
        private void UnCheckAllSEr(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.SEObjects)
            {
                root.IsChecked = false;
            }
        }

        private void CheckAllEmbankmentobject(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.EmbankmentObjects)
            {
                root.IsChecked = true;
            }
        }
        private void UnCheckAllEmbankment(object sender, RoutedEventArgs e)
        {
            foreach (var root in _exportModel.EmbankmentObjects)
            {
                root.IsChecked = false;
            }
        }

        /// <summary>
        /// SaveSymbol runs before the base OK handling. If it throws, base.OnOk is never reached.
        /// </summary>
        public override void OnOk(object sender, ExecutedRoutedEventArgs e)
        {
            _exportModel.SaveSymbol();
            base.OnOk(sender, e);
        }

        /// <summary>
        /// Lets the user choose the database folder. The using block disposes the WinForms dialog,
        /// and DBdirectory changes only on OK with a path that is not blank.
        /// </summary>
        private void Select_DBFolder(object sender, RoutedEventArgs e)
        {
            using (var fbd = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbd.Description = "Please select a folder.";
                fbd.ShowNewFolderButton = true;
                var result = fbd.ShowDialog();

                if (result == System.Windows.Forms.DialogResult.OK && !string.IsNullOrWhiteSpace(fbd.SelectedPath))
                {
                    _exportModel.DBdirectory = fbd.SelectedPath; 
                }
            }
        }
    }
}
