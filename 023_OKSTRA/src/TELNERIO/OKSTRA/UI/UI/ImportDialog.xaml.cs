/*
 * Code-behind for a dialog that reads an OKSTRA XML file and fills the shared ImportModel with
 * per-category rows (points and trees, lines, hatches, surfaces, texts, alignments with profiles,
 * corridors with profile lines, superelevation lanes, embankments), which the XAML shows through
 * DataContext. Read_OkstraFile reads the file with an ImportService, resolves the federal state,
 * stores the service on the model and then calls CreateDialog, which looks up key tables by that
 * service's data version. The check handlers flip IsChecked across one or all lists. The style and
 * layer handlers open a modal picker, apply the chosen key to checked rows only and save the
 * chosen value in Settings.Default.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Text;
using System.Linq;
using TELNERIO.OKSTRA.UI.Properties;

using System.Collections.ObjectModel;
using System.Windows.Data;
using System.IO;
using Microsoft.Win32;
using Oklabi.NET.Wrapper;
using System;
using System.Collections.Generic;
using OKSTRA.Model.Import;
using OKSTRA.Model.Export;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using Oklabi.NET.Wrapper;
using System.Runtime.CompilerServices;
using AutoCAD.Extensions.UI.Dialogs;
using Autodesk.AutoCAD.DatabaseServices;
using AppHost = AutoCAD.Extensions.UI.Runtime;
using LayerId = AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.AutoCAD.DatabaseServices.LayerTableRecord>;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AutoCAD.Extensions.UI.Utilities;
using TELNERIO.OKSTRA.UI.UI;
using OKSTRA.Model.SettingsDataBase;
using OKSTRA.Model.CivilHelper;

namespace TELNERIO.OKSTRA.UI.UI;

public partial class ImportDialog : AddinBaseDialog
{
    /// <summary>
    /// The single model shared with the XAML bindings and every handler; the dialog keeps no other
    /// state of its own.
    /// </summary>
    private ImportModel _importModel;
    /// <summary>
    /// The add-in singleton is cast to AutoCADAddin for the base dialog. The model is stored before
    /// InitializeComponent, so handlers raised during initialisation already find it, and it
    /// becomes the DataContext only after the XAML tree exists.
    /// </summary>
    public ImportDialog(ImportModel importModel) : base((AppHost.AutoCADAddin)OkstraAddin.Instance)
    {
        _importModel = importModel;
        InitializeComponent();
        DataContext = importModel;
    }
    /// <summary>
    /// Rebuilds every import list from the model's All*Objects collections. Most categories keep
    /// one row per distinct key, and each list is sorted by OkstraType at the end. Each call starts
    /// from empty lists, so reading a second file replaces the rows instead of appending to them.
    /// </summary>
    public void CreateDialog()
    {
        // Fresh empty lists on every call; without them a second import would keep the rows of the
        // previous file.
        _importModel.PointsToImport = [];
        _importModel.LinesToImport = [];
        _importModel.HatchesToImport = [];
        _importModel.SurfacesToImport = [];
        _importModel.TextToImport = [];
        // The old collection is cleared before it is replaced, so anything still holding the old
        // instance sees it empty rather than stale.
        if (_importModel.AlignmentToImport != null) _importModel.AlignmentToImport.Clear();
        _importModel.AlignmentToImport = new ObservableCollection<ImportObject>();

        if (_importModel.CorridorToImport != null) _importModel.CorridorToImport.Clear();
        _importModel.CorridorToImport = new ObservableCollection<ImportObject>();

        if (_importModel.SEToImport != null) _importModel.SEToImport.Clear();
        _importModel.SEToImport = new ObservableCollection<ImportObject>();
        _importModel.EmbankmentToImport = [];



        var layers = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
        var db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
        // The id of layer "0" in the working database, used below as the initial layer of every
        // embankment row.
        ObjectId zeroLayerId = db.LayerZero;

        //Punkt    
        foreach (var point in _importModel.AllPointObjects)
        {
            // Deduplication: an entry is added only if no existing row has an ActualOKSTRAType
            // equal to this point's fachliche_Bedeutung. For example, five points sharing two
            // values of fachliche_Bedeutung give two rows.
            if (!_importModel.PointsToImport.Where(f => f.ActualOKSTRAType == point.fachliche_Bedeutung).Any())
            {
                // Each row gets its own clone of the point icon rather than sharing one image
                // instance.
                ImportObject p = new ImportObject(point, _importModel, TELNERIO.OKSTRA.UI.Properties.Resources.point.ToImageSource().Clone());
                _importModel.PointsToImport.Add(p);
            }
        }
        // The tree genus key table for the file's data version, handed to the tree-specific
        // ImportObject constructor.
        List<BaumGattung> gattungen = Schluesseltabelle.GetBaumGattungTable(_importModel.importService.Datenbestand.GibVersion()).ToList();
        foreach (var tree in _importModel.AllTreeObjects)
        {
            // Trees go into the same list as points and are deduplicated against OkstraType of all
            // rows in it, point rows included, so a genus equal to an existing OkstraType adds
            // nothing.
            if (!_importModel.PointsToImport.Where(f => f.OkstraType == tree.Baumgattung).Any())
            {
                ImportObject p = new ImportObject(tree, _importModel, gattungen, TELNERIO.OKSTRA.UI.Properties.Resources.point.ToImageSource().Clone());
                _importModel.PointsToImport.Add(p);
            }
        }
        // Sorting runs after both loops, so point and tree rows end up interleaved in one order by
        // OkstraType.
        _importModel.PointsToImport = _importModel.PointsToImport.OrderBy(p => p.OkstraType).ToList();

        //Linien
        foreach (var line in _importModel.AllLineObjects)
        {
            // One row per distinct fachliche_Bedeutung among the line objects, tested as for
            // points.
            if (!_importModel.LinesToImport.Where(f => f.ActualOKSTRAType == line.fachliche_Bedeutung).Any())
            {
                ImportObject p = new ImportObject(line, _importModel, TELNERIO.OKSTRA.UI.Properties.Resources.LineImg.ToImageSource().Clone());
                _importModel.LinesToImport.Add(p);
            }
        }
        // The sorted copy replaces the list that was filled above.
        _importModel.LinesToImport = _importModel.LinesToImport.OrderBy(p => p.OkstraType).ToList();

        //Flächen
        foreach (var hatch in _importModel.AllHatcheObjects)
        {
            // Hatches use the same one-row-per-fachliche_Bedeutung rule as points and lines.
            if (!_importModel.HatchesToImport.Where(f => f.ActualOKSTRAType == hatch.fachliche_Bedeutung).Any())
            {
                ImportObject p = new ImportObject(hatch, _importModel, TELNERIO.OKSTRA.UI.Properties.Resources.HatchImg.ToImageSource().Clone());
                _importModel.HatchesToImport.Add(p);
            }
        }
        // Hatches are sorted by OkstraType like the other flat lists.
        _importModel.HatchesToImport = _importModel.HatchesToImport.OrderBy(p => p.OkstraType).ToList();


        //DGM
        var SurfaceTypes = Schluesseltabelle.GetTable("Art_DGM", _importModel.importService.Datenbestand.GibVersion());
        // Surfaces are not deduplicated: every surface gets its own row, with its Art_DGM
        // translated through the key table into OkstraType1.
        foreach (var surface in _importModel.AllSurfaceObjects)
        {
            // FirstOrDefault on an empty SurfaceStyles yields a default pair, so Style1 gets the
            // key type's default instead of an exception being thrown.
            _importModel.SurfacesToImport.Add(new ImportObject
            {
                OkstraType = surface.Bezeichnung,
                OkstraType1 = SurfaceTypes[surface.Art_DGM],
                OkstraType2 = surface.Informationstext,
                Styles1 = _importModel.SurfaceStyles,
                Style1 = _importModel.SurfaceStyles.FirstOrDefault().Key,
                Icon = TELNERIO.OKSTRA.UI.Properties.Resources.dgm.ToImageSource().Clone()
            });
        }
        // Surfaces are sorted by their Bezeichnung, which is stored in OkstraType.
        _importModel.SurfacesToImport = _importModel.SurfacesToImport.OrderBy(p => p.OkstraType).ToList();

        //Text,Beschriftung
        foreach (var text in _importModel.AllTextObjects)
        {
            // Text rows are keyed by Textbedeutung, so texts with the same meaning share one row.
            if (!_importModel.TextToImport.Where(f => f.ActualOKSTRAType == text.Textbedeutung).Any())
            {
                ImportObject p = new ImportObject(text, _importModel, TELNERIO.OKSTRA.UI.Properties.Resources.texticon.ToImageSource().Clone());
                _importModel.TextToImport.Add(p);
            }
        }
        // Text rows are sorted by OkstraType like the other flat lists.
        _importModel.TextToImport = _importModel.TextToImport.OrderBy(p => p.OkstraType).ToList();


        //Achse
        var achseTypen = Schluesseltabelle.GetTable("Art_Achse", _importModel.importService.Datenbestand.GibVersion());
        // Key table for gradient types. The child rows below index it with the alignment's
        // Art_Achse.
        var gradienteTypen = Schluesseltabelle.GetTable("Art_Gradiente", _importModel.importService.Datenbestand.GibVersion());
        // Each alignment becomes one parent row with its gradients and horizon lines as children,
        // and no deduplication takes place.
        foreach (var alignment in _importModel.AllAlignmentObjects)
        {

            // The Style options are the AlignmentTypeGerman names, and the preselection comes from
            // Art_Achse via AlignmentHelper. First() throws InvalidOperationException if
            // AlignmentStyles or AlignmentLabelStyles is empty. The row starts expanded only when
            // it has at least one child.
            var a = new ImportObject
            {
                OkstraType = alignment.Bezeichnung,
                OkstraType1 = achseTypen[alignment.Art_Achse],
                Styles = Enum.GetNames(typeof(AlignmentTypeGerman)).ToList(),
                Style = AlignmentHelper.GetC3DAlignmentType(alignment.Art_Achse).ToString(),

                Styles1 = _importModel.AlignmentStyles,
                Style1 = _importModel.AlignmentStyles.First().Key,

                Styles2 = _importModel.AlignmentLabelStyles,
                Style2 = _importModel.AlignmentLabelStyles.First().Key,

                Icon = TELNERIO.OKSTRA.UI.Properties.Resources.alignmenthell.ToImageSource().Clone(),
                IsExpanded = alignment.hat_Gradiente.Count > 0 || alignment.hat_Horizontlinie.Count > 0 ? true : false,
            };

            foreach (var grad in alignment.hat_Gradiente)
            {
                // The parent row is passed to the child's constructor. Children offer
                // ProfileStyles, not alignment styles, as their Style1 choices, and their first
                // and third visibility slots are hidden.
                var g = new ImportObject(a)
                {
                    OkstraType = grad.Bezeichnung,
                    OkstraType1 = gradienteTypen[alignment.Art_Achse],
                    Visibility1 = System.Windows.Visibility.Hidden,
                    Styles1 = _importModel.ProfileStyles,
                    Style1 = _importModel.ProfileStyles.First().Key,
                    Visibility3 = System.Windows.Visibility.Hidden,
                    Icon = TELNERIO.OKSTRA.UI.Properties.Resources.profile.ToImageSource().Clone(),
                    IsExpanded = true
                };
                // Gradient children are added before horizon-line children, so in ChildObjects all
                // gradients come first.
                a.ChildObjects.Add(g);
            }
            // Horizon lines get the same settings as gradients and differ only in their terrain
            // icon.
            foreach (var ger in alignment.hat_Horizontlinie)
            {
                var b = new ImportObject(a)
                {
                    OkstraType = ger.Bezeichnung,
                    OkstraType1 = gradienteTypen[alignment.Art_Achse],
                    Visibility1 = System.Windows.Visibility.Hidden,
                    Styles1 = _importModel.ProfileStyles,
                    Style1 = _importModel.ProfileStyles.First().Key,
                    Visibility3 = System.Windows.Visibility.Hidden,
                    Icon = TELNERIO.OKSTRA.UI.Properties.Resources.gelaende.ToImageSource().Clone(),
                    IsExpanded = true
                };
                // The horizon-line child joins the same ChildObjects list as the gradients, after
                // them.
                a.ChildObjects.Add(b);
            }
            // The parent row is added only after all its children are attached.
            _importModel.AlignmentToImport.Add(a);
        }
        // Only the parent rows are reordered by OkstraType; children keep their insertion order.
        _importModel.AlignmentToImport = new ObservableCollection<ImportObject>(_importModel.AlignmentToImport.OrderBy(a => a.OkstraType));

        //Korridor
        foreach (var alignment in _importModel.AllAlignmentWithCorridor)
        {
            // One parent row per alignment that has a corridor. It has no key-table lookup and no
            // style list of its own, and its first visibility slot is hidden.
            var i = new ImportObject
            {
                OkstraType = alignment.Bezeichnung,
 
                Icon = TELNERIO.OKSTRA.UI.Properties.Resources.alignmenthell.ToImageSource().Clone(),
                IsExpanded = true,
                Visibility1 = System.Windows.Visibility.Hidden,

            };
            // Profile line names are gathered across all cross sections and deduplicated. For
            // example, sections with lines {A,B} and {A,C} give children A, B, C in order of first
            // occurrence.
            foreach (var prof in alignment.hat_Querprofil.SelectMany(q => q.hat_Profillinie
                 .Select(p => p.Bezeichnung)).Distinct().ToList())
            {
                // Each profile line child offers the surface styles, preselecting the first key,
                // or the key type's default if the list is empty.
                var l = new ImportObject
                {
                    OkstraType = prof,                    
                    Styles1 = _importModel.SurfaceStyles,
                    Style1 = _importModel.SurfaceStyles.FirstOrDefault().Key,
                    Icon = TELNERIO.OKSTRA.UI.Properties.Resources.dgm.ToImageSource().Clone(),
                    IsExpanded = true
                }; i.ChildObjects.Add(l);

            }
            // Corridor rows are added even if they end up with no children.
            _importModel.CorridorToImport.Add(i);
        }

        // The corridor parents are sorted by alignment name, and the children keep their order.
        _importModel.CorridorToImport = new ObservableCollection<ImportObject>(_importModel.CorridorToImport.OrderBy(a => a.OkstraType));


        //Spur
        var spurTypen = Schluesseltabelle.GetTable("Art_verallg_Spur", _importModel.importService.Datenbestand.GibVersion());
        // Superelevation rows: one parent per alignment, filled from the lanes of its Deckenbuch
        // that pass the filter below.
        foreach (var alignment in _importModel.AllAlignmentWithSE)
        {

            var a = new ImportObject
            {
                OkstraType = alignment.Bezeichnung,
                Icon = TELNERIO.OKSTRA.UI.Properties.Resources.alignmenthell.ToImageSource().Clone(),
                IsExpanded = true,
                Visibility1 = System.Windows.Visibility.Hidden,

            };
            //Spuren mit Spurnummer und Querneigungsband
            var spuren = alignment.hat_Deckenbuch.hat_verallg_Spur
           .Where(s => s.Spurnummer != 0 && s.hat_Querneigungsband != null).ToList();
            // One child per lane that passed the filter, showing lane type, lane number and name.
            foreach (var spur in spuren)
            {
                // If the lane number is a defined SpurMapping value, Style is the
                // SuperElevationTypes name equal to that mapping's name, and First() throws if no
                // such name exists. Otherwise Style falls back to the first SuperElevationTypes
                // name.
                var l = new ImportObject
                {
                    OkstraType = spurTypen[spur.Art_verallg_Spur],
                    OkstraType1 = spur.Spurnummer.ToString(),
                    OkstraType2 = spur.Bezeichnung,
                    Styles = Enum.GetNames(typeof(SuperElevationTypes)).ToList(),
                    Style = Enum.IsDefined(typeof(SpurMapping), spur.Spurnummer) ? Enum.GetNames(typeof(SuperElevationTypes)).First(s => s == ((SpurMapping)spur.Spurnummer).ToString()) : Enum.GetNames(typeof(SuperElevationTypes)).First(),
                    Icon = TELNERIO.OKSTRA.UI.Properties.Resources.SE.ToImageSource().Clone(),
                    IsExpanded = true
                }; a.ChildObjects.Add(l);
            }

            //Ist der Elemente mehr wie 0 Dann wird es aufgelistet
            if(spuren.Count>0)
                _importModel.SEToImport.Add(a);           
        }

        // The superelevation parents are sorted by alignment name.
        _importModel.SEToImport = new ObservableCollection<ImportObject>(_importModel.SEToImport.OrderBy(a => a.OkstraType));

        //Böschung
        var böschungTypen = Schluesseltabelle.GetTable("Art_Boeschung", _importModel.importService.Datenbestand.GibVersion());
        // Embankments are grouped by Art_Boeschung, one row per kind.
        foreach (var embankment in _importModel.AllEmbankmentObjects)
        {
            // The check compares OkstraType, which holds the Art_Boeschung code, so each code
            // yields a single row.
            if (!_importModel.EmbankmentToImport.Where(f => f.OkstraType == embankment.Art_Boeschung).Any())
            {
                // LinkedEmbankmentObjects holds every embankment of this kind. For example, kinds
                // A, A, B, A, B give two rows linking three and two objects. The initial layer is
                // layer "0".
                ImportObject IO = new ImportObject()
                {
                    OkstraType = embankment.Art_Boeschung,
                    OkstraType1 = böschungTypen[embankment.Art_Boeschung],
                    Icon = TELNERIO.OKSTRA.UI.Properties.Resources.Embankment.ToImageSource().Clone(),
                    layerID = (LayerId)zeroLayerId,
                    LinkedEmbankmentObjects = _importModel.AllEmbankmentObjects.Where(h => h.Art_Boeschung == embankment.Art_Boeschung).ToList(),

                };
                // Only the first embankment of each kind reaches this line; later ones are
                // reachable through LinkedEmbankmentObjects.
                _importModel.EmbankmentToImport.Add(IO);
            }
        }
        // Embankment rows are sorted by their Art_Boeschung code.
        _importModel.EmbankmentToImport = _importModel.EmbankmentToImport.OrderBy(p => p.OkstraType).ToList();

    }
    #region Events
    /// <summary>
    /// Lets the user pick a file, reads it, checks that it has objects and a known federal state,
    /// and only then saves the folder, stores the service and rebuilds the lists. Any failure ends
    /// in a message box with the previous lists left unchanged.
    /// </summary>
    private void Read_OkstraFile(object sender, RoutedEventArgs e)
    {
        // Make Dialog
        OpenFileDialog openFileDialog = new OpenFileDialog();
        // Only files with an .xml extension are offered.
        openFileDialog.Filter = "*.xml|*.xml";
        openFileDialog.Title = "Select .xml File";
        openFileDialog.Title = "Importieren von ...";

        // The last successful import folder is reused only if it still exists on disk.
        if (Directory.Exists(Settings.Default.ImportDirectory))
            openFileDialog.InitialDirectory = Settings.Default.ImportDirectory;

        // Check File
        if (openFileDialog.ShowDialog() == true)
        {
            try
            {
                // The wait cursor is reset in finally on every path out of the try.
                Mouse.OverrideCursor = Cursors.Wait;

                string filePath = openFileDialog.FileName;
                // ImportPath is set before any check, so it keeps this path even if a later step
                // fails.
                _importModel.ImportPath = filePath;

                // Prüfen, ob Datei existiert
                if (!File.Exists(filePath))
                    throw new FileNotFoundException(TELNERIO.OKSTRA.UI.Properties.Resources.FileNotFound_Throw, filePath);


                // Read File
                var importService = new ImportService();
                // A null or empty result is turned into InvalidOperationException, which is
                // reported as an information message rather than as an error.
                _importModel.AllOkstraObjects = importService.Read(new FileInfo(filePath), "2.017", "2.022");
                if (_importModel.AllOkstraObjects == null || !_importModel.AllOkstraObjects.Any())
                    throw new InvalidOperationException(TELNERIO.OKSTRA.UI.Properties.Resources.NoObjects_Message);


                // Bundesland direkt aus ImportService übernehmen
                var kennung = importService.BundesLand;

                // Encoding-Fix für Umlaute
                if (kennung.Contains('\uFFFD')) // enthält �
                {
                    // von falsch decodiertem string zurückwandeln auf UTF8
                    kennung = Encoding.UTF8.GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(kennung));
                }

                // The state name read from the file, after the replacement-character repair above,
                // is matched case-insensitively against the model's States.
                StateData? bundesland = _importModel.States
                    .FirstOrDefault(s => s.Name.Equals(kennung, StringComparison.OrdinalIgnoreCase));

                // An unknown state stops the import here, before the folder is saved or
                // CreateDialog runs.
                if (bundesland == null)
                    throw new KeyNotFoundException(string.Format(TELNERIO.OKSTRA.UI.Properties.Resources.BundeslandNotFound_Message, kennung));


                // The model's selected state is set only after a matching entry has been found.
                _importModel.SelectedState = bundesland;

                // Success
                Settings.Default.ImportDirectory = Path.GetDirectoryName(filePath);
                // The folder is saved only after a successful read, so failed attempts never
                // change the default directory.
                Settings.Default.Save();
                // The service must be on the model before CreateDialog, which queries its
                // Datenbestand version for every key table.
                _importModel.importService = importService;
                CreateDialog();

            }
            catch (FileNotFoundException ex)
            {
                // FileNotFoundException derives from IOException, so this catch has to stay ahead
                // of the IOException catch or it would never be reached.
                MessageBox.Show(string.Format(TELNERIO.OKSTRA.UI.Properties.Resources.FileNotFound_Message, ex.FileName), TELNERIO.OKSTRA.UI.Properties.Resources.Error_Title, MessageBoxButton.OK, MessageBoxImage.Error);

            }
            catch (UnauthorizedAccessException)
            {
                // UnauthorizedAccessException is not an IOException and gets its own warning here.
                MessageBox.Show(TELNERIO.OKSTRA.UI.Properties.Resources.Unauthorized_Message, TELNERIO.OKSTRA.UI.Properties.Resources.AccessDenied_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch (IOException ex)
            {
                // Handles I/O failures other than a missing file.
                MessageBox.Show(string.Format(TELNERIO.OKSTRA.UI.Properties.Resources.IOError_Message, ex.Message), TELNERIO.OKSTRA.UI.Properties.Resources.IOError_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (InvalidOperationException ex)
            {
                // Besides the empty-file case thrown above, this also catches any
                // InvalidOperationException from CreateDialog, such as First() on an empty style
                // collection, and shows it as "no data".
                MessageBox.Show(ex.Message, TELNERIO.OKSTRA.UI.Properties.Resources.NoData_Title, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (KeyNotFoundException ex)
            {
                // Reached from the unknown-state case, and also from any KeyNotFoundException
                // raised while reading or building the lists.
                MessageBox.Show(ex.Message, TELNERIO.OKSTRA.UI.Properties.Resources.MappingError_Title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch (Exception ex)
            {
                // Catch-all for every other exception, shown with its message.
                MessageBox.Show(string.Format(TELNERIO.OKSTRA.UI.Properties.Resources.UnexpectedError_Message, ex.Message), TELNERIO.OKSTRA.UI.Properties.Resources.Error_Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs after success and after every handled error alike.
                Mouse.OverrideCursor = Cursors.Arrow;
            }

        }

    }


    /// <summary>
    /// Like every check handler below, it touches only the rows of its own list. Child rows of
    /// alignments, corridors and superelevation are not iterated here.
    /// </summary>
    private void Check_AllPoints(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.PointsToImport)
            imp.IsChecked = true;
    }
    /// <summary>
    /// Unchecks all point and tree rows together, since both share one list.
    /// </summary>
    private void UnCheck_AllPoints(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.PointsToImport)
            imp.IsChecked = false;
    }

    /// <summary>
    /// Marks every line row for import.
    /// </summary>
    private void Check_AllLines(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.LinesToImport)
            imp.IsChecked = true;
    }
    /// <summary>
    /// Clears the import mark on every line row.
    /// </summary>
    private void UnCheck_AllLines(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.LinesToImport)
            imp.IsChecked = false;
    }

    /// <summary>
    /// Marks every hatch row for import.
    /// </summary>
    private void Check_AllHatches(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.HatchesToImport)
            imp.IsChecked = true;
    }
    /// <summary>
    /// Clears the import mark on every hatch row.
    /// </summary>
    private void UnCheck_AllHatches(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.HatchesToImport)
            imp.IsChecked = false;
    }

    /// <summary>
    /// Marks every text row for import.
    /// </summary>
    private void Check_AllTexts(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.TextToImport)
            imp.IsChecked = true;
    }
    /// <summary>
    /// Clears the import mark on every text row.
    /// </summary>
    private void UnCheck_AllTexts(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.TextToImport)
            imp.IsChecked = false;
    }

    /// <summary>
    /// Marks every surface row for import.
    /// </summary>
    private void Check_AllSurfaces(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.SurfacesToImport)
            imp.IsChecked = true;
    }
    /// <summary>
    /// Clears the import mark on every surface row.
    /// </summary>
    private void UnCheck_AllSurfaces(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.SurfacesToImport)
            imp.IsChecked = false;
    }
    /// <summary>
    /// Sets only the alignment parents; their profile children keep their own IsChecked.
    /// </summary>
    private void Check_AllAlignments(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.AlignmentToImport)
            imp.IsChecked = true;
    }
    /// <summary>
    /// Clears only the alignment parents.
    /// </summary>
    private void UnCheck_AllAlignments(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.AlignmentToImport)
            imp.IsChecked = false;
    }
    /// <summary>
    /// Sets only the corridor parents, not their profile line children.
    /// </summary>
    private void Check_AllCorridor(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.CorridorToImport)
            imp.IsChecked = true;
    }
    /// <summary>
    /// Clears only the corridor parents.
    /// </summary>
    private void UnCheck_AllCorridor(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.CorridorToImport)
            imp.IsChecked = false;
    }
    /// <summary>
    /// Sets only the superelevation parents, not their lane children.
    /// </summary>
    private void Check_AllSE(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.SEToImport)
            imp.IsChecked = true;
    }
    /// <summary>
    /// Clears only the superelevation parents.
    /// </summary>
    private void UnCheck_AllSE(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.SEToImport)
            imp.IsChecked = false;
    }

    /// <summary>
    /// Marks every embankment row for import.
    /// </summary>
    private void Check_AllEmbankments(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.EmbankmentToImport)
            imp.IsChecked = true;
    }
    /// <summary>
    /// Clears the import mark on every embankment row.
    /// </summary>
    private void UnCheck_AllEmbankments(object sender, RoutedEventArgs e)
    {
        foreach (ImportObject imp in _importModel.EmbankmentToImport)
            imp.IsChecked = false;
    }




    /// <summary>
    /// Same effect as calling every per-category check handler; child rows are again left
    /// untouched.
    /// </summary>
    private void Check_All(object sender, RoutedEventArgs e)
    {
        //Points
        foreach (ImportObject imp in _importModel.PointsToImport)
            imp.IsChecked = true;
        //Lines
        foreach (ImportObject imp in _importModel.LinesToImport)
            imp.IsChecked = true;
        //Hatches
        foreach (ImportObject imp in _importModel.HatchesToImport)
            imp.IsChecked = true;
        //Texts
        foreach (ImportObject imp in _importModel.TextToImport)
            imp.IsChecked = true;
        //Surfaces
        foreach (ImportObject imp in _importModel.SurfacesToImport)
            imp.IsChecked = true;
        //Alignments
        foreach (ImportObject imp in _importModel.AlignmentToImport)
            imp.IsChecked = true;
        //Corridor
        foreach (ImportObject imp in _importModel.CorridorToImport)
            imp.IsChecked = true;
        //SE
        foreach (ImportObject imp in _importModel.SEToImport)
            imp.IsChecked = true;
        //Embankments
        foreach (ImportObject imp in _importModel.EmbankmentToImport)
            imp.IsChecked = true;

    }
    /// <summary>
    /// Same effect as calling every per-category uncheck handler.
    /// </summary>
    private void UnCheck_All(object sender, RoutedEventArgs e)
    {
        //Points
        foreach (ImportObject imp in _importModel.PointsToImport)
            imp.IsChecked = false;
        //Lines
        foreach (ImportObject imp in _importModel.LinesToImport)
            imp.IsChecked = false;
        //Hatches
        foreach (ImportObject imp in _importModel.HatchesToImport)
            imp.IsChecked = false;
        //Texts
        foreach (ImportObject imp in _importModel.TextToImport)
            imp.IsChecked = false;
        //Surfaces
        foreach (ImportObject imp in _importModel.SurfacesToImport)
            imp.IsChecked = false;
        //Alignments
        foreach (ImportObject imp in _importModel.AlignmentToImport)
            imp.IsChecked = false;
        //Corridor
        foreach (ImportObject imp in _importModel.CorridorToImport)
            imp.IsChecked = false;
        //SE
        foreach (ImportObject imp in _importModel.SEToImport)
            imp.IsChecked = false;
        //Embankments
        foreach (ImportObject imp in _importModel.EmbankmentToImport)
            imp.IsChecked = false;

    }





    #region Change Styles

    //Points and their Labels Styles  
    private void PointStyle_Click(object sender, RoutedEventArgs e)
    {
        // Preselects the key whose value equals the saved setting. If no value matches,
        // FirstOrDefault gives the key type's default.
        var s = _importModel.PointStyles.FirstOrDefault(t => t.Value == Settings.Default.PointStyle).Key;
        // The picker receives the whole point style map plus the preselected key; the same text is
        // passed twice as the last two arguments.
        StyleSettings styleSetting = new StyleSettings(_importModel.PointStyles, s, "C3D-Punktstil", "C3D-Punktstil");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // DialogResult is a nullable bool, so both true and null pass this test; only an explicit
        // false counts as cancel.
        if (!(styles.DialogResult == false))
        {
            // Only checked rows take the new style; unchecked rows keep theirs.
            foreach (ImportObject imp in _importModel.PointsToImport)
                if (imp.IsChecked)
                    imp.Style1 = styleSetting.Item;
            // Rows store the chosen key, while the setting stores the value that key maps to, the
            // same value the preselection above searches for.
            Settings.Default.PointStyle = _importModel.PointStyles[styleSetting.Item];
            Settings.Default.Save();
        }
    }
    private void PointLableStyle_Click(object sender, RoutedEventArgs e)
    {
        // Same pattern as the point style: the saved value is mapped back to its key for
        // preselection.
        var l = _importModel.PointLabelsStyles.FirstOrDefault(t => t.Value == Settings.Default.PointLabelStyle).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.PointLabelsStyles, l, "C3D-Punkt beschriftungsstil", "C3D-Punkt beschriftungsstil");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // The label style goes into Style2, kept apart from the point style in Style1.
            foreach (ImportObject imp in _importModel.PointsToImport)
                if (imp.IsChecked)
                    imp.Style2 = styleSetting.Item;
            // The value behind the chosen key is saved as the next default.
            Settings.Default.PointLabelStyle = _importModel.PointLabelsStyles[styleSetting.Item];
            Settings.Default.Save();
        }
    }


    //Layer
    private void PointLayer_Click(object sender, RoutedEventArgs e)
    {
        // AllLayers keys are cast to LayerId below, so the keys are layer ids and the values are
        // what the settings store.
        var po = _importModel.AllLayers.FirstOrDefault(t => t.Value == Settings.Default.PointLayer).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.AllLayers, po, "C3D-Punkt Layer", "C3D-Punkt Layer");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // Only checked point rows get the new layer id.
            foreach (ImportObject imp in _importModel.PointsToImport)
                if (imp.IsChecked)
                    imp.layerID = (LayerId)styleSetting.Item;
            // The layer value is saved as the next default for points.
            Settings.Default.PointLayer = _importModel.AllLayers[styleSetting.Item];
            Settings.Default.Save();
        }
    }

    private void LineLayer_Click(object sender, RoutedEventArgs e)
    {
        // Preselects the saved line layer, or the default key if it is no longer present.
        var l = _importModel.AllLayers.FirstOrDefault(t => t.Value == Settings.Default.LineLayer).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.AllLayers, l, "C3D-Linien Layer", "C3D-Linien Layer");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // Only checked line rows get the new layer id.
            foreach (ImportObject imp in _importModel.LinesToImport)
                if (imp.IsChecked)
                    imp.layerID = (LayerId)styleSetting.Item;
            // The value behind the chosen layer key is saved as the line default.
            Settings.Default.LineLayer = _importModel.AllLayers[styleSetting.Item];
            Settings.Default.Save();
        }
    }
    private void HatchLayer_Click(object sender, RoutedEventArgs e)
    {
        // Preselects the saved hatch layer, or the default key if it is no longer present.
        var h = _importModel.AllLayers.FirstOrDefault(t => t.Value == Settings.Default.HatchLayer).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.AllLayers, h, "C3D-Fläche Layer", "C3D-Fläche Layer");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // Only checked hatch rows get the new layer id.
            foreach (ImportObject imp in _importModel.HatchesToImport)
                if (imp.IsChecked)
                    imp.layerID = (LayerId)styleSetting.Item;
            // The value behind the chosen layer key is saved as the hatch default.
            Settings.Default.HatchLayer = _importModel.AllLayers[styleSetting.Item];
            Settings.Default.Save();
        }
    }

    private void EmbankmentLayer_Click(object sender, RoutedEventArgs e)
    {
        // Preselects from and, below, saves to Settings.Default.HatchLayer, the same setting
        // HatchLayer_Click uses, so a choice here also becomes the hatch layer default.
        var emb = _importModel.AllLayers.FirstOrDefault(t => t.Value == Settings.Default.HatchLayer).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.AllLayers, emb, "C3D-Boeschung Layer", "C3D-Boeschung Layer");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // Only checked embankment rows, which start on layer "0", get the new layer id.
            foreach (ImportObject imp in _importModel.EmbankmentToImport)
                if (imp.IsChecked)
                    imp.layerID = (LayerId)styleSetting.Item;
            // Writes the same setting that HatchLayer_Click reads.
            Settings.Default.HatchLayer = _importModel.AllLayers[styleSetting.Item];
            Settings.Default.Save();
        }
    }

    //HatchePattern
    private void HatchPattern_Click(object sender, RoutedEventArgs e)
    {
        // HatchPatterns is a plain list of names, so the saved name is matched directly; if it is
        // absent, p is null.
        var p = _importModel.HatchPatterns.FirstOrDefault(t => t == Settings.Default.HatchPattern);
        TableSettings tablesettings = new TableSettings
        {
            Items = new CollectionView(_importModel.HatchPatterns),
            Item = p,
            Header = "C3D-Fläche Mustername",
            ToolTip = "C3D-Fläche Mustername",

        };
        // A table picker is used here instead of the key/value style picker, since the patterns
        // are bare names.
        TableDialog tableDialog = new TableDialog(tablesettings);
        Application.ShowModalWindow(tableDialog);

        // Applied unless the picker returned an explicit false.
        if (!(tableDialog.DialogResult == false))
        {
            // The pattern name is stored in Style, not Style1, on checked hatch rows.
            foreach (ImportObject imp in _importModel.HatchesToImport)
                if (imp.IsChecked)
                    imp.Style = tablesettings.Item;
            // The chosen name itself is saved, since there is no key/value mapping for patterns.
            Settings.Default.HatchPattern = tablesettings.Item;
            Settings.Default.Save();
        }
    }

    //Text
    private void TextLayer_Click(object sender, RoutedEventArgs e)
    {
        // Preselects the saved text layer, or the default key if it is no longer present.
        var l = _importModel.AllLayers.FirstOrDefault(t => t.Value == Settings.Default.TextLayer).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.AllLayers, l, "C3D-Texte Layer", "C3D-Texte Layer");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // Only checked text rows get the new layer id.
            foreach (ImportObject imp in _importModel.TextToImport)
                if (imp.IsChecked)
                    imp.layerID = (LayerId)styleSetting.Item;
            // The value behind the chosen layer key is saved as the text default.
            Settings.Default.TextLayer = _importModel.AllLayers[styleSetting.Item];
            Settings.Default.Save();
        }
    }
    private void TextStyle_Click(object sender, RoutedEventArgs e)
    {
        // Preselects the saved text style by mapping its value back to a key.
        var s = _importModel.TextStyles.FirstOrDefault(t => t.Value == Settings.Default.TextStyle).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.TextStyles, s, "C3D-Texte Schriftart", "C3D-Texte Schriftart");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // Only checked text rows take the new style key in Style1.
            foreach (ImportObject imp in _importModel.TextToImport)
                if (imp.IsChecked)
                    imp.Style1 = styleSetting.Item;
            // The value behind the chosen key is saved as the text style default.
            Settings.Default.TextStyle = _importModel.TextStyles[styleSetting.Item];
            Settings.Default.Save();
        }
    }

    //Surface

    private void SurfaceStyle_Click(object sender, RoutedEventArgs e)
    {
        // Uses Settings.Default.SurfaceStyle, which is separate from the corridor surface setting
        // even though both draw on SurfaceStyles.
        var su = _importModel.SurfaceStyles.FirstOrDefault(t => t.Value == Settings.Default.SurfaceStyle).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.SurfaceStyles, su, "C3D-DGM Stil", "C3D-DGM Stil");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // Only checked surface rows take the new style key.
            foreach (ImportObject imp in _importModel.SurfacesToImport)
                if (imp.IsChecked)
                    imp.Style1 = styleSetting.Item;
            // The value behind the chosen key is saved as the surface default.
            Settings.Default.SurfaceStyle = _importModel.SurfaceStyles[styleSetting.Item];
            Settings.Default.Save();
        }
    }
    //Alignments
    private void AlignmentType_Click(object sender, RoutedEventArgs e)
    {
        // The choices are the AlignmentTypeGerman names, the same list each alignment row offers
        // in Styles.
        List<string> AlignType = Enum.GetNames(typeof(AlignmentTypeGerman)).ToList();
        // Enum.IsDefined with a string checks for an exact, case-sensitive member name. An unknown
        // or outdated saved name falls back to the first name.
        var a = Enum.IsDefined(typeof(AlignmentTypeGerman), Settings.Default.AlignmentType)
         ? AlignType.First(s => s == Settings.Default.AlignmentType)
         : AlignType.First();

        TableSettings tablesettings = new TableSettings
        {
            Items = new CollectionView(AlignType),
            Item = a,
            Header = "C3D-Achsen Typ",
            ToolTip = "C3D-Achsen Typ",

        };
        // The table picker shows the enum names with the saved or fallback name preselected.
        TableDialog tableDialog = new TableDialog(tablesettings);
        Application.ShowModalWindow(tableDialog);

        // Applied unless the picker returned an explicit false.
        if (!(tableDialog.DialogResult == false))
        {
            // Only checked alignment parents get the new type name in Style.
            foreach (ImportObject imp in _importModel.AlignmentToImport)
                if (imp.IsChecked)
                    imp.Style = tablesettings.Item;
            // The type name itself is saved, since it is already a plain name.
            Settings.Default.AlignmentType = tablesettings.Item;
            Settings.Default.Save();
        }
    }

    private void AlignmentStyle_Click(object sender, RoutedEventArgs e)
    {
        // Preselects the saved alignment style by mapping its value back to a key.
        var so = _importModel.AlignmentStyles.FirstOrDefault(t => t.Value == Settings.Default.AlignmentStyle).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.AlignmentStyles, so, "C3D-Achsen Stil", "C3D-Achsen Stil");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // Only checked alignment parents take the new style key; profile children are not
            // touched.
            foreach (ImportObject imp in _importModel.AlignmentToImport)
                if (imp.IsChecked)
                    imp.Style1 = styleSetting.Item;
            // The value behind the chosen key is saved as the alignment style default.
            Settings.Default.AlignmentStyle = _importModel.AlignmentStyles[styleSetting.Item];
            Settings.Default.Save();
        }
    }
    private void ProfileStyle_Click(object sender, RoutedEventArgs e)
    {
        // Preselects the saved profile style by mapping its value back to a key.
        var p = _importModel.ProfileStyles.FirstOrDefault(t => t.Value == Settings.Default.ProfileStyle).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.ProfileStyles, p, "C3D-Gradiente Stil", "C3D-Gradiente Stil");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // The style reaches a child only if both it and its parent alignment are checked. An
            // unchecked alignment keeps its children's styles even when those children are
            // checked.
            foreach (ImportObject imp in _importModel.AlignmentToImport)
                if (imp.IsChecked)
                {
                    foreach (ImportObject child in imp.ChildObjects)
                        if (child.IsChecked)
                            child.Style1 = styleSetting.Item;
                }
            // The value behind the chosen key is saved as the profile style default.
            Settings.Default.ProfileStyle = _importModel.ProfileStyles[styleSetting.Item];
            Settings.Default.Save();
        }
    }

    private void AlignmentLabelStyle_Click(object sender, RoutedEventArgs e)
    {
        // Preselects the saved alignment label style by mapping its value back to a key.
        var sc = _importModel.AlignmentLabelStyles.FirstOrDefault(t => t.Value == Settings.Default.AlignmentLabelStyle).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.AlignmentLabelStyles, sc, "C3D-Achsen Beschriftungstil", "C3D-Achsen Beschriftungstil");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // The label style goes into Style2 of checked alignment parents only.
            foreach (ImportObject imp in _importModel.AlignmentToImport)
                if (imp.IsChecked)
                    imp.Style2 = styleSetting.Item;
            // The value behind the chosen key is saved as the label style default.
            Settings.Default.AlignmentLabelStyle = _importModel.AlignmentLabelStyles[styleSetting.Item];
            Settings.Default.Save();
        }
    }
    private void SurfaceStyleCorridor_Click(object sender, RoutedEventArgs e)
    {
        // Picks from the same SurfaceStyles as the surface list but keeps its own default in
        // CorridorSurfaceStyle.
        var su = _importModel.SurfaceStyles.FirstOrDefault(t => t.Value == Settings.Default.CorridorSurfaceStyle).Key;
        StyleSettings styleSetting = new StyleSettings(_importModel.SurfaceStyles, su, "C3D-DGM stil", "C3D-DGM stil");
        Styles styles = new Styles(styleSetting);
        Application.ShowModalWindow(styles);

        // Applied unless the picker returned an explicit false.
        if (!(styles.DialogResult == false))
        {
            // Only the profile line children of checked corridors change, and only those that are
            // themselves checked.
            foreach (ImportObject imp in _importModel.CorridorToImport)
                if (imp.IsChecked)
                {
                    foreach (ImportObject child in imp.ChildObjects)
                        if (child.IsChecked)
                            child.Style1 = styleSetting.Item;
                }
            // Saves to CorridorSurfaceStyle, leaving the plain surface default unchanged.
            Settings.Default.CorridorSurfaceStyle = _importModel.SurfaceStyles[styleSetting.Item];
            Settings.Default.Save();
        }
    }
    #endregion


    #endregion

}
