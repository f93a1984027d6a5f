/*
 * DialogData is a bindable dialog model for the structure sketch. The constructor collects layers,
 * dimension styles, block definitions, line types, networks, text definitions and structures from
 * the drawing, and most properties read or write Properties.Settings.Default directly. Setting
 * DefResources reloads the sheet-format names from an Attributenames.txt file in a resource
 * folder. Setting NetworkHead runs SetPressure, which lists the pressure networks touching the
 * chosen gravity network, and then reloads the structure list. The constructor's order matters:
 * DruckleitungList must exist before SetPressure, and m_oCreateStructureSketch must be set before
 * DefResources, whose fallback reads from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.Settings;

namespace TELNERIO.StructureSketch
{
    public partial class DialogData : INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned in the constructor; the DefResources setter reads its Attributname_ values as
        /// fallback format names.
        /// </summary>
        private CreateStructureSketch m_oCreateStructureSketch;
        /// <summary>
        /// The constructor always overwrites this initial value: 10.0 when the sketch is not
        /// imperial, 1 when it is.
        /// </summary>
        public double m_Unitfactor = 10.0; // m:100

        public event PropertyChangedEventHandler PropertyChanged;

        private ObservableCollection<string> listDefiniertesFormat;

        public List<SimpleEntity> AllLayers { get; set; }
        public List<SimpleEntity> AllDimensionStyles { get; set; }
        public List<string> AllBlockDefinitions { get; set; }
        public List<string> AllLineTypes { get; set; }

        /// <summary>
        /// A plain auto property that raises no change notification; it is chosen from the saved
        /// SheetFormat or falls back to the first list entry.
        /// </summary>
        public string DefiniertesFormat { get; set; }
        public ObservableCollection<string> ListDefiniertesFormat
        {
            get { return listDefiniertesFormat; }
            set
            {
                if (value != listDefiniertesFormat)
                {
                    listDefiniertesFormat = value;
                    // An empty property name in PropertyChangedEventArgs tells bindings that every
                    // property of the object may have changed.
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        private string _DefResources;

        public string DefResources
        {
            get { return _DefResources; }
            set
            {
                if (value != _DefResources)
                {
                    // The path is built as profile DataDir, then StructureDetails, then the chosen
                    // folder, then Attributenames.txt; DirectoryInfo.FullName normalizes each
                    // part. For example, a value "X" gives
                    // <DataDir>\StructureDetails\X\Attributenames.txt.
                    string fname = new DirectoryInfo(new DirectoryInfo(AutoCAD.Extensions.UI.Runtime.Profile.Current.DataDir.FullName + Path.DirectorySeparatorChar + "StructureDetails" + Path.DirectorySeparatorChar).FullName
                                                     + Path.DirectorySeparatorChar + value + Path.DirectorySeparatorChar).FullName + "Attributenames.txt";
                    // The list is cleared before the file is checked; when the file is missing or
                    // yields no known format, the default formats are added back below.
                    ListDefiniertesFormat.Clear();
                    // The chosen folder is saved to the settings before the file is read, so it is
                    // stored even when the file is missing.
                    Properties.Settings.Default.RessourcenDirectory = value;

                    if (File.Exists(fname) && File.Exists(fname))
                    {
                        using (StreamReader sr = new StreamReader(fname, System.Text.Encoding.UTF8))
                        {
                            // The first line is read and discarded, so it is treated as a header
                            // and never parsed.
                            string line = sr.ReadLine();
                            string key = null;
                            string dname = null;

                            while (sr.Peek() >= 0)
                            {
                                line = sr.ReadLine();
                                try
                                {
                                    // The key is the text before the first comma and dname is
                                    // everything after it, later commas included. A line with no
                                    // comma makes IndexOf return -1, so Substring throws and the
                                    // catch skips that line.
                                    key = line.Substring(0, line.IndexOf(","));
                                    dname = line.Substring(line.IndexOf(",") + 1);
                                }
                                catch
                                {
                                    continue;
                                }

                                try
                                {
                                    // Only the five keys below add an entry, and all other keys
                                    // are ignored. The length test runs on the untrimmed key,
                                    // while the switch compares the trimmed one. Entries keep the
                                    // order of the file, not the A4h-to-A0 order of the defaults.
                                    if (key is not null && !string.IsNullOrEmpty(key) && key.Length > 1 && !string.IsNullOrEmpty(dname))
                                    {
                                        switch (key.Trim())
                                        {
                                            case "A0":
                                                ListDefiniertesFormat.Add(dname.Trim());

                                                break;

                                            case "A1":
                                                ListDefiniertesFormat.Add(dname.Trim());

                                                break;

                                            case "A2":
                                                ListDefiniertesFormat.Add(dname.Trim());

                                                break;

                                            case "A3":
                                                ListDefiniertesFormat.Add(dname.Trim());

                                                break;

                                            case "A4h":
                                                ListDefiniertesFormat.Add(dname.Trim());

                                                break;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                    }

                    // When nothing usable was read, the five names from CreateStructureSketch are
                    // restored in A4h, A3, A2, A1, A0 order, so the list always has entries before
                    // index 0 is read below.
                    if (ListDefiniertesFormat.Count == 0)
                    {
                        foreach (string defaultFormat in new[] { m_oCreateStructureSketch.Attributname_A4h, m_oCreateStructureSketch.Attributname_A3, m_oCreateStructureSketch.Attributname_A2, m_oCreateStructureSketch.Attributname_A1, m_oCreateStructureSketch.Attributname_A0 })
                        {
                            ListDefiniertesFormat.Add(defaultFormat);
                        }
                    }

                    // The backing field changes only after the list has been rebuilt.
                    _DefResources = value;
                    // The saved SheetFormat is kept if it names a listed format. Otherwise, for
                    // example when it holds the free-format resource text, the first entry is
                    // selected. The saved setting itself is not changed here.
                    if (ListDefiniertesFormat.Contains(Properties.Settings.Default.SheetFormat.ToString()))
                    {
                        DefiniertesFormat = Properties.Settings.Default.SheetFormat.ToString();
                    }
                    else
                    {
                        DefiniertesFormat = ListDefiniertesFormat[0];
                    }

                    OnPropertyChanged(string.Empty);
                }
            }
        }

        private ObservableCollection<string> listResources;

        public ObservableCollection<string> ListResources
        {
            get { return listResources; }
            set
            {
                if (value != listResources)
                {
                    listResources = value;
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        /// <summary>
        /// Reads the active Civil document's unit settings again on every get.
        /// </summary>
        public DrawingUnitType DrawingUnits
        {
            get
            {
                CivilDocument civDoc = CivilApplication.ActiveDocument;
                return civDoc.Settings.DrawingSettings.UnitZoneSettings.DrawingUnits;
            }
        }

        public SimpleEntity SketchLayer
        {
            get
            {
                // The layer is resolved in this order: the saved layer name, then "C-Beschriftung
                // Haltung", then the first layer. First throws InvalidOperationException if
                // AllLayers is empty.
                SimpleEntity layer = AllLayers.FirstOrDefault(se => se.Description == Properties.Settings.Default.Layer);
                if (layer is not null) return layer; //retrun default Layer
                layer = AllLayers.FirstOrDefault(se => se.Description == "C-Beschriftung Haltung");
                if (layer is not null) return layer;
                return AllLayers.First();
            }

            // Only the Description is stored; the getter looks the entity up again by that text.
            set => Properties.Settings.Default.Layer = value.Description;
        }

        public SimpleEntity SketchDimensionStyle
        {
            get
            {
                SimpleEntity stylesettings = AllDimensionStyles.FirstOrDefault(se => se.Description == Properties.Settings.Default.DimensionStyle);
                if (stylesettings is not null) return stylesettings; //retrun default dimensionStyle

                // Without a saved match, a style named exactly "Standard" or "STANDARD" is
                // required; First throws InvalidOperationException if there is none.
                return AllDimensionStyles.First(se => se.Description == "Standard" || se.Description == "STANDARD");
            }

            set => Properties.Settings.Default.DimensionStyle = value.Description;
        }

        public DialogData(CreateStructureSketch oCreateStructureSketch)
        {
            if (!oCreateStructureSketch.IsImperial)
            {
                m_Unitfactor = 10.0; // m:100
            }
            else
            {
                m_Unitfactor = 1;
            }


            // Created before SetPressure runs, because SetPressure clears and refills it.
            DruckleitungList = new ObservableCollection<string>();

            // Starts with the five default names, which DefResources later replaces when a
            // resource folder is chosen.
            ListDefiniertesFormat = new ObservableCollection<string>();
            ListDefiniertesFormat.Add(oCreateStructureSketch.Attributname_A4h);
            ListDefiniertesFormat.Add(oCreateStructureSketch.Attributname_A3);
            ListDefiniertesFormat.Add(oCreateStructureSketch.Attributname_A2);
            ListDefiniertesFormat.Add(oCreateStructureSketch.Attributname_A1);
            ListDefiniertesFormat.Add(oCreateStructureSketch.Attributname_A0);

            m_oCreateStructureSketch = oCreateStructureSketch;
            // Text definitions and structures are loaded for the network name saved in the
            // settings.
            StructureTextDefinitionList = StructureTextDefinition.GetTextDefinitionList(Properties.Settings.Default.NetWorkHead);
            PipeTextDefinitionList = PipeTextDefinition.GetPipeTextDefinitionList(Properties.Settings.Default.NetWorkHead);
            StructureList = StructureData.GetStructurelist(Properties.Settings.Default.NetWorkHead);

            AllLayers = AutoCADFunctions.GetAllLayer();
            AllDimensionStyles = AutoCADFunctions.GetAllDimensionStyle();
            AllBlockDefinitions = AutoCADFunctions.GetAllBlockDefinitions();
            AllLineTypes = AutoCADFunctions.GetAllLineTypes();
            // ConnectedNetworks derives its names from this list.
            NetworkList = m_oCreateStructureSketch.NetWorks;
            SetPressure();

            // This is the same selection as in the DefResources setter. It is needed here because
            // DefResources is never set when ListResources is empty.
            if (ListDefiniertesFormat.Contains(Properties.Settings.Default.SheetFormat.ToString()))
            {
                DefiniertesFormat = Properties.Settings.Default.SheetFormat.ToString();
            }
            else
            {
                DefiniertesFormat = ListDefiniertesFormat[0];
            }

            ListResources = new ObservableCollection<string>();
            foreach (string A in oCreateStructureSketch.ListCountryNames)
            {
                ListResources.Add(A);
            }

            // The sketch's CountryName is preferred, then the first listed folder. With no
            // folders, DefResources stays null and the default format list remains.
            if (ListResources.Contains(oCreateStructureSketch.CountryName))
            {
                DefResources = oCreateStructureSketch.CountryName;
            }
            else
            {
                if (ListResources.Count > 0)
                {
                    DefResources = ListResources[0];
                }
            }
        }

        /// <summary>
        /// The setting is saved before SetPressure, because SetPressure looks up the network by the
        /// saved name. Only NetworkHead is announced; StructureList updates through its
        /// ObservableCollection.
        /// </summary>
        public string NetworkHead
        {
            get { return Properties.Settings.Default.NetWorkHead; }
            set
            {
                Properties.Settings.Default.NetWorkHead = value;
                SetPressure();
                StructureList = StructureData.GetStructurelist(value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(NetworkHead)));
            }
        }

        /// <summary>
        /// Rebuilds DruckleitungList inside a read-only transaction. It finds the gravity network
        /// whose name equals the saved NetWorkHead, then adds each pressure network with at least
        /// one pipe whose start or end connection lies within 0.01 of a structure in that network.
        /// </summary>
        public void SetPressure()
        {
            var dwg = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = dwg.Database;
            CivilDocument civDoc = CivilApplication.ActiveDocument;

            using Autodesk.AutoCAD.DatabaseServices.Transaction tr = db.TransactionManager.StartTransaction();

            Network oNetwork = null;
            // The first network whose Name equals the saved NetWorkHead is used; with no match,
            // only the "keins" entry is listed.
            ObjectIdCollection oObjIDs = civDoc.GetPipeNetworkIds();

            foreach (ObjectId oPNWID in oObjIDs)
            {
                var oNetw = tr.GetObject(oPNWID, OpenMode.ForRead) as Network;

                if (oNetw is not null && Properties.Settings.Default.NetWorkHead.Equals(oNetw.Name))
                {
                    oNetwork = oNetw;
                    break;
                }
            }

            // The "keins" resource entry is always the first item, ahead of any network names.
            DruckleitungList.Clear();
            DruckleitungList.Add(Properties.Resources.keins);

            if (oNetwork is not null)
            {
                ObjectIdCollection oObjectIDs = CivilDocumentPressurePipesExtension.GetPressurePipeNetworkIds(civDoc);
                foreach (ObjectId prsNetworkId in oObjectIDs)
                {
                    PressurePipeNetwork prsNetwork = tr.GetObject(prsNetworkId, OpenMode.ForRead) as PressurePipeNetwork;
                    bool connectToNetwork = false;
                    // Each pressure network is checked pipe by pipe, and the search stops at the
                    // first pipe found connected.
                    foreach (ObjectId pipeId in prsNetwork.GetPipeIds())
                    {
                        PressurePipe pPipe = tr.GetObject(pipeId, OpenMode.ForRead) as PressurePipe;
                        PressurePartConnection PressurePipeStartPart = pPipe.StartConnection;

                        if (PressurePipeStartPart is not null)
                        {
                            Point3d pPipeStartPoint = PressurePipeStartPart.Position;

                            foreach (ObjectId structureId in oNetwork.GetStructureIds())
                            {
                                Structure pStr = tr.GetObject(structureId, OpenMode.ForRead) as Structure;
                                // A start position counts as connected when
                                // MathFunctions.Distance2D to a structure position is under 0.01.
                                // The break here only leaves the structure loop, so the end
                                // connection is still checked.
                                if (MathFunctions.Distance2D(pStr.Position, pPipeStartPoint) < 0.01)
                                {
                                    connectToNetwork = true;

                                    break;
                                }
                            }
                        }

                        PressurePartConnection PressurePipeEndPart = pPipe.EndConnection;
                        if (PressurePipeEndPart is not null)
                        {
                            Point3d pPipeEndPart = PressurePipeEndPart.Position;

                            foreach (ObjectId structureId in oNetwork.GetStructureIds())
                            {
                                Structure pStr = tr.GetObject(structureId, OpenMode.ForRead) as Structure;
                                if (MathFunctions.Distance2D(pStr.Position, pPipeEndPart) < 0.01)
                                {
                                    connectToNetwork = true;
                                    break;
                                }
                            }
                        }

                        if (connectToNetwork)
                        {
                            break;
                        }
                    }

                    if (connectToNetwork)
                    {

                        DruckleitungList.Add(prsNetwork.Name);
                    }
                }
            }
            // A saved connection that no longer appears in the list is reset to the first entry,
            // the "keins" resource.
            if (!DruckleitungList.Contains(Properties.Settings.Default.DruckleitungConnection))
            {
                Properties.Settings.Default.DruckleitungConnection = DruckleitungList[0];
            }

            // Nothing is modified; the transaction is committed only to close it normally.
            tr.Commit();
        }

        private List<Network> networkList;

        public List<Network> NetworkList
        {
            get { return networkList; }
            set
            {
                networkList = value;
                // Raises a notification on every set, even when the same list is assigned again.
                if (PropertyChanged is not null) PropertyChanged(this, new PropertyChangedEventArgs(nameof(NetworkList)));
            }
        }

        private ObservableCollection<string> druckleitungList;

        public ObservableCollection<string> DruckleitungList
        {
            get { return druckleitungList; }
            set
            {
                if (value != druckleitungList)
                {
                    druckleitungList = value;
                    OnPropertyChanged(string.Empty);
                }
            }
        }


        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Recomputed on each get: the "keins" entry followed by the names of NetworkList in order.
        /// </summary>
        public IEnumerable<string> ConnectedNetworks => new[] { Properties.Resources.keins }.Concat(networkList.Select(n => n.Name));

        /// <summary>
        /// The same collection instance is kept for the whole lifetime of the object. The setter
        /// copies the new items into it, so bindings to the collection stay attached.
        /// </summary>
        private ObservableCollection<StructureData> structureList = new ObservableCollection<StructureData>();
        public IEnumerable<StructureData> StructureList
        {
            get => structureList;

            set
            {
                structureList.Clear();

                foreach (StructureData structureData in value)
                {
                    structureList.Add(structureData);
                }
            }
        }

        /// <summary>
        /// Acts as a tri-state check box: true when every structure is drawn, false when none is,
        /// and null for a mix. An empty list gives true because All is true on no elements. Setting
        /// null leaves every structure unchanged.
        /// </summary>
        public bool? AllStructuresSelected
        {
            get
            {
                if (StructureList.All(s => s.Drawing))
                {
                    return true;
                }

                if (StructureList.All(s => !s.Drawing))
                {
                    return false;
                }

                return null;
            }

            set
            {
                if (value is true)
                {
                    foreach (StructureData structureData in StructureList)
                    {
                        structureData.Drawing = true;
                    }
                }
                else if (value is false)
                {
                    foreach (StructureData structureData in StructureList)
                    {
                        structureData.Drawing = false;
                    }
                }
            }
        }

        private List<StructureTextDefinition> structureTextDefinitionList;

        public List<StructureTextDefinition> StructureTextDefinitionList
        {
            get { return structureTextDefinitionList; }
            set
            {
                structureTextDefinitionList = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(StructureTextDefinitionList)));
            }
        }

        private List<PipeTextDefinition> pipeTextDefinionList;

        public List<PipeTextDefinition> PipeTextDefinitionList
        {
            get { return pipeTextDefinionList; }
            set
            {
                pipeTextDefinionList = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PipeTextDefinitionList)));
            }
        }

        /// <summary>
        /// The inverse of IsFreiesFormat; both read and write the same SheetFormat setting.
        /// </summary>
        public bool IsDefiniertesFormat
        {
            get { return !IsFreiesFormat; }
            set { IsFreiesFormat = !value; }
        }

        /// <summary>
        /// The free format is active when the saved SheetFormat equals the FreieEinstellung
        /// resource text. Setting false stores the current DefiniertesFormat instead. Neither
        /// setter raises PropertyChanged.
        /// </summary>
        public bool IsFreiesFormat
        {
            get
            {
                return Properties.Settings.Default.SheetFormat == Properties.Resources.FreieEinstellung;
            }
            set
            {
                if (value)
                {
                    Properties.Settings.Default.SheetFormat = Properties.Resources.FreieEinstellung;
                }
                else
                {
                    Properties.Settings.Default.SheetFormat = DefiniertesFormat;
                }
            }
        }
    }
}
