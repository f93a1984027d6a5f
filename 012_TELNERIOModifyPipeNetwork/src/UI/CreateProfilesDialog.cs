/*
 * Code-behind for a WPF dialog in Civil 3D that edits a shared NetWorkData object, both through
 * XAML bindings and by passing its button clicks to that object. Its main path is btnReadXml. That
 * handler reads an assembly name and a DWG path from the selected XML definition file and adds the
 * name to the sorted assembly list. It then assigns the name to every structure and imports the
 * DWG through Set_Assembly_Dwg if no assembly has that name. Next it moves each matching assembly
 * beside the drawing's extents found by GetMaxPoint. Finally it checks with IsExistAssembly that
 * the assembly now exists.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;

using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Az = Autodesk.AutoCAD.ApplicationServices;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;  //avoid namespace system.windows.application
using System.Runtime.CompilerServices;
using System.Security.Principal;

namespace TELNERIO.ModifyPipeNetwork.UI
{
    /// <summary>
    /// Interaktionslogik für CreateProfilesDialog.xaml
    /// </summary>
    public partial class CreateProfilesDialog : AddinBaseDialog
    {
        /// <summary>
        /// The same object is also the DataContext, so values edited through bindings and values
        /// changed by the handlers below live in one place.
        /// </summary>
        private NetWorkData NetWorkData;
        private CreateProfilesPipe CreateProfiles;

        public CreateProfilesDialog(NetWorkData dialogData, CreateProfilesPipe createprofiles)
        : base((AutoCADAddin)ModifyPipeNetworkAddin.Instance)
        {
            InitializeComponent();
            // Setting DataContext first lets the XAML bindings resolve against dialogData as soon
            // as the dialog is shown.
            this.DataContext = dialogData;
            NetWorkData = dialogData;
            CreateProfiles = createprofiles;
        }
        public override void OnOk(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Properties are saved before the base class handles OK, so they are stored before the
            // dialog closes.
            NetWorkData.SaveProperties();
            base.OnOk(sender, e);
        }
        private void btn_pickStartStructure_Click(object sender, RoutedEventArgs e)
        {
            NetWorkData.PickStructure(true);
        }
        private void click_Anschluss(object sender, RoutedEventArgs e)
        {
            NetWorkData.ReadStructures();
        }

        private void btn_pickEndStructure_Click(object sender, RoutedEventArgs e)
        {
            NetWorkData.PickStructure(false);
        }

        public void btnReadXml(System.Object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            string pathDefinition = string.Empty;
            string nameDefinition = string.Empty;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities referenced by the definition file
                // are not fetched.
                doc.XmlResolver = null;
                doc.Load(NetWorkData.AssemblyDefinitionFile);
                string xPath = string.Empty;
                xPath = "/AssemblySet/Rohrgraeben/Rohrgraeben_Assembly/setting [@name='AssemblyName']/value";
                // A missing setting makes SelectSingleNode return null, so InnerText throws and
                // the catch below ends the handler with nothing changed.
                nameDefinition = doc.SelectSingleNode(xPath).InnerText;

                xPath = "/AssemblySet/Rohrgraeben/Rohrgraeben_Assembly/setting [@name='AssemblyPath']/value";
                pathDefinition = doc.SelectSingleNode(xPath).InnerText;
            }
            catch
            {
                // The cursor must be reset here because the early return skips the reset at the
                // end of the method.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                return;
            }

            if (!nameDefinition.Equals(string.Empty))
            {
                // After adding the new name, the list is reordered in place by moving each item to
                // its sorted index. Example: [B, D] plus A gives [B, D, A], and moving A from
                // index 2 to 0 yields [A, B, D].
                if (!NetWorkData.List_Assembly.Contains(nameDefinition))
                {
                    NetWorkData.List_Assembly.Add(nameDefinition);
                    var sortedList = NetWorkData.List_Assembly.OrderBy(x => x).ToList();
                    for (int i = 0; i < sortedList.Count; i++)
                    {
                        NetWorkData.List_Assembly.Move(NetWorkData.List_Assembly.IndexOf(sortedList[i]), i);
                    }
                }
                foreach (StructureData network in NetWorkData.StructureList)
                {
                    network.Name_Querschnitt = nameDefinition;
                }
                Properties.Settings.Default.Name_Querschnitt = nameDefinition;
            }
            // These starting values are overwritten, because GetMaxPoint resets both references
            // before scanning.
            double xMinPoint = -double.MaxValue;
            double yMinPoint = -double.MaxValue;
            GetMaxPoint(ref xMinPoint, ref yMinPoint);
            // A margin of 20 drawing units keeps the assembly clear of the existing geometry, up
            // and to the right of its top-right corner.
            yMinPoint = yMinPoint + 20;
            xMinPoint = xMinPoint + 20;
            // The import must run before the transaction below so that a newly inserted assembly
            // is found and moved.
            Set_Assembly_Dwg(nameDefinition, pathDefinition);
            using (Az.DocumentLock dlock = AcApp.DocumentManager.MdiActiveDocument.LockDocument())
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = AcApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId aid in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Autodesk.Civil.DatabaseServices.Assembly assembly = tr.GetObject(aid, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Assembly;

                    if (assembly.Name.Equals(nameDefinition))
                    {
                        // The displacement moves the assembly's Location onto the target point at
                        // Z 0. Example: location (5, 10, 2) with target (120, 220) gives the
                        // vector (115, 210, -2).
                        assembly.TransformBy(Matrix3d.Displacement(new Vector3d(xMinPoint - assembly.Location.X,
                                              yMinPoint - assembly.Location.Y, -assembly.Location.Z)));
                        // The value 30 is the fallback height, kept when reading the extents
                        // throws.
                        var val = 30.0;
                        try
                        {
                            val = assembly.GeometricExtents.MaxPoint.Y -
                                assembly.GeometricExtents.MinPoint.Y;
                        }
                        catch
                        {

                        }
                        // Each further assembly with this name is stacked above the previous one
                        // with a 50% gap. Example: a height of 12 moves the next target Y from 220
                        // to 238.
                        yMinPoint = yMinPoint + 1.5 * val;
                    }
                }
                tr.Commit();
                // The existence check runs after the commit, in its own transaction, while the
                // document lock is still held.
                if (!IsExistAssembly(nameDefinition))
                {
                    foreach (StructureData network in NetWorkData.StructureList)
                    {
                        // When the assembly is absent, every structure is reset to the placeholder
                        // resource text, and the user is asked to check the cross-section
                        // settings.
                        network.Name_Querschnitt = Properties.Resources.keinQuerschnitt;

                    }
                    System.Windows.Forms.MessageBox.Show("Bitte Einstellung der Querprofile prüfen!");
                }
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
        public void btnOpenFiles(System.Object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Multiselect = false;
            dialog.FileName = Path.GetFileName(NetWorkData.AssemblyDefinitionFile);
            // The dialog starts in the folder that contains AssembliesPath, with a trailing
            // separator added.
            dialog.InitialDirectory = Path.GetDirectoryName(NetWorkData.AssembliesPath) + Path.DirectorySeparatorChar;
            dialog.DefaultExt = ".xml"; // Default file extension
            dialog.Filter = "Text files (.xml)|*.xml"; // Filter files by extension

            // If the current definition file does not exist, the dialog opens at the drive root
            // with no preset name.
            if (!File.Exists(NetWorkData.AssemblyDefinitionFile))
            {
                dialog.InitialDirectory = "C:\\";
                dialog.FileName = "";
            }
            dialog.ShowDialog();

            // The dialog result is not checked. The definition file changes only when FileName
            // names a file that exists.
            if (dialog.FileName != null && File.Exists(dialog.FileName))
            {
                NetWorkData.AssemblyDefinitionFile = (dialog.FileName);
            }
        }
        /// <summary>
        /// Performs a linear, case-sensitive search for an exact name match in the active Civil
        /// document's assembly collection. It returns true at the first match and false if no
        /// assembly matches, including when the collection is empty.
        /// </summary>
        public static bool IsExistAssembly(string name)
        {
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = AcApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId aid in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Autodesk.Civil.DatabaseServices.Assembly assembly = tr.GetObject(aid, OpenMode.ForWrite) as Autodesk.Civil.DatabaseServices.Assembly;
                    if (assembly.Name.Equals(name))
                    {
                        tr.Commit();
                        return true;
                    }
                }
                tr.Commit();
            }
            return false;
        }
        /// <summary>
        /// Scans model space and returns, through the references, the largest X and the largest Y
        /// found among the top-right extents corners of non-text entities. The two maxima can come
        /// from different entities. Example: corners (100, 50) and (80, 200) give (100, 200). The
        /// return value is always true.
        /// </summary>
        public static bool GetMaxPoint(ref double xmax, ref double ymax)
        {
            // If model space has no usable entity, both values stay at -1e10, so callers get that
            // sentinel instead of a real extent.
            xmax = -10000000000;
            ymax = -10000000000;
            Autodesk.AutoCAD.DatabaseServices.Database acCurDb = AcApp.DocumentManager.MdiActiveDocument.Database;
            using (Az.DocumentLock dlock = AcApp.DocumentManager.MdiActiveDocument.LockDocument())
            {
                Transaction tr = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction();
                using (tr)
                {
                    // Open the Block table record for read
                    BlockTable acBlkTbl;
                    acBlkTbl = acCurDb.TransactionManager.GetObject(acCurDb.BlockTableId,
                                                                    OpenMode.ForRead) as BlockTable;
                    // Open the Block table record Model space for read
                    BlockTableRecord acBlkTblRec;
                    acBlkTblRec = tr.GetObject(acBlkTbl[BlockTableRecord.ModelSpace],
                                                    OpenMode.ForRead) as BlockTableRecord;

                    // Step through each object in Model space
                    foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId acObjId in acBlkTblRec)
                    {
                        try
                        {
                            Autodesk.AutoCAD.DatabaseServices.Entity ent;
                            Point3d currentPoint;
                            ent = tr.GetObject(acObjId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                            // An entity without bounds makes the cast throw. So does a null
                            // entity, when the object is not an Entity. The empty catch skips such
                            // objects.
                            Extents3d extents = (Extents3d)ent.Bounds;
                            // Matching uses substrings of the runtime type name, so any type whose
                            // name contains these words, such as AttributeDefinition, is left out
                            // of the extents as well.
                            if (ent.GetType().Name.Contains("Attribute"))
                            {
                                continue;
                            }
                            if (ent.GetType().Name.Contains("MText"))
                            {
                                continue;
                            }
                            if (ent.GetType().Name.Contains("DBText"))
                            {
                                continue;
                            }
                            currentPoint = (Point3d)extents.MaxPoint;
                            xmax = Math.Max(xmax, currentPoint.X);
                            ymax = Math.Max(ymax, currentPoint.Y);
                        }
                        catch
                        {

                        }
                    }
                }
            }
            return true;
        }
        public void Set_Assembly_Dwg(string sName, string sDWG)
        {
            // No import happens when either the name or the path from the XML is empty.
            if (sName.Equals(string.Empty) || sDWG.Equals(string.Empty))
            {
                return;
            }
            // The target is the working database; the name check below reads the active document's
            // assemblies.
            Autodesk.AutoCAD.DatabaseServices.Database NewDWG = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            bool isExist = false;
            using (Autodesk.AutoCAD.DatabaseServices.Transaction tr = AcApp.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId aid in CivilApplication.ActiveDocument.AssemblyCollection)
                {
                    Autodesk.Civil.DatabaseServices.Assembly assembly = tr.GetObject(aid, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Assembly;
                    if (assembly.Name.Equals(sName))
                    {
                        isExist = true;
                        break;
                    }
                }
                tr.Commit();
            }
            // If the assembly already exists it is not imported again, so repeated reads do not
            // duplicate its contents.
            if (isExist)
            {
                return;
            }
            // The path is first tried relative to the install directory by plain concatenation,
            // with no separator added. If that file does not exist, the path is used as given. If
            // neither exists, nothing is imported.
            var DWG = string.Concat(ModifyPipeNetworkAddin.InstallDir, sDWG);
            if (!File.Exists(DWG))
            {
                DWG = sDWG;
            }
            if (File.Exists(DWG))
            {
                double Scale = 1.0;
                // The side database is created without default objects and without a document, so
                // it only holds what ReadDwgFile loads. The using block disposes of it after the
                // insert.
                using (Database DocFile = new Database(false, true))
                {
                DocFile.ReadDwgFile(DWG, System.IO.FileShare.Read, true, "");
                Matrix3d mat = Matrix3d.Identity;
                mat = mat * Matrix3d.Scaling(Scale, Point3d.Origin);
                // With a scale of 1.0 the transform is the identity, so the file's contents come
                // in unchanged. Passing true keeps the side database unchanged by the insert.
                NewDWG.Insert(mat, DocFile, true);
                }
            }
        }
    }
}
