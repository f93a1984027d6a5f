/*
 * Holds the state of a pipe-network edit dialog as bindable properties. This covers the chosen
 * network, the start and end structures, the style and layer choices, the volume and report
 * options, and the StructureData rows read between the two structures. The constructor loads its
 * defaults from Settings.Default and can ask for an area through CivilHelper.GetArea. It then sets
 * properties whose setters cascade: outside Hoehe mode, SelectedNetworkId fills AllStructures and
 * picks the start and end by their saved names, and StartStructureId, EndStructureId and
 * Anschlussnetz each rerun ReadStructures. Each rebuild refills Save_StructureList with copies of
 * the rows, and SaveProperties writes the choices back to the settings, storing the network and
 * structures by name.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using Autodesk.AutoCAD.DatabaseServices;

    using TELNERIO.ModifyPipeNetwork.Helpers;
    using TELNERIO.ModifyPipeNetwork.Properties;

    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;

    using DataObjectId = AutoCAD.Extensions.DatabaseServices.ObjectId<Autodesk.Civil.DatabaseServices.Surface>;

    #endregion

    public partial class NetWorkData : INotifyPropertyChanged
    {
        /// <summary>
        /// Area picked by CivilHelper.GetArea when Settings.Default.AllStructure is false,
        /// otherwise null; ReadStructures passes it to NetworkHelper.IsValidStructure together with
        /// the start and end structures.
        /// </summary>
        public Polyline SelectedArea;
        public string Name_Corridor;
        /// <summary>
        /// Snapshot of StructureList made with StructureData.Copy after each rebuild, so its rows
        /// are separate objects from the live rows and keep their values when the live rows are
        /// edited.
        /// </summary>
        public ObservableCollection<StructureData> Save_StructureList;

        /// <summary>
        /// Rows shown in the dialog, in the order they were read; ReadStructures and the
        /// RichtungGefaelle setter clear and refill this collection in place instead of replacing
        /// it.
        /// </summary>
        private ObservableCollection<StructureData> structureList;
        /// <summary>
        /// Backing field for RichtungGefaelle; SetDataPipe reads it in Gefaelle mode to decide the
        /// sign of each slope.
        /// </summary>
        private bool richtungGefaelle;
        private bool alleAendern;
        private bool isCopy;
        private List<string> list_LabelStylesAlignment;
        private List<string> list_Codestilsatz;
        private List<string> list_LabelStylesProfile;
        private List<string> list_AlignmentStyles;
        private List<string> list_ProfileStyles;
        private List<string> list_Layer;
        private string assemblyDefinitionFile;
        private string _AssembliesPath;
        private ObservableCollection<string> list_Assembly;
        private double intervalle_Bogen;
        private double intervalle_Tangente;
        private bool verlaengernStart;
        private bool verlaengernEnd;
        private bool absturzimSchacht;
        private bool volumenStart;
        private bool volumenEnd;
        private bool volumencreate;
        private string layer;
        private string alignmentStyle;
        private string alignmentLabelStyle;
        private string codestilsatz;
        private string profileStyle;
        private string profileLabelStyle;
        private string solidlayer;
        private double arbeitsraumbreite;
        private double arbeitsraumhoehe;
        private string textGefaelleSteigung;
        private string startschacht;
        private bool abzweigeeinbeziehen;
        private bool anschlussnetzeinbeziehen;
        private string anschlussnetz;
        private ObservableCollection<string> listanschlussnetz;
        private string endschacht;
        private string headerunit;
        private ObservableCollection<string> katalogs;
        private ObservableCollection<string> katalogs_Schacht;
        private string schachtanpassen;
        private List<string> anpassen;
        /// <summary>
        /// Backing field for AlleDatenGesammelt; it is false while rows are being rebuilt and true
        /// once loading is finished.
        /// </summary>
        private bool alleDatenGesammelt;
        private int genauigkeit;
        /// <summary>
        /// Backing field for ChangeOrGenerate1, whose setter also switches VisibleVolume.
        /// </summary>
        private bool changeMaterial;
        /// <summary>
        /// Backing field for ChangeOrGenerate2, whose setter also switches VisibleReport.
        /// </summary>
        private bool changeMaterial_Schacht;
        private string visibleVolume;
        private string visibleReport;
        private string reportdatei;
        private string reportpath;
        private ModifyDialogType modifyDialogType;
        /// <summary>
        /// The two angle flags are kept mutually exclusive by their setters: turning one on turns
        /// the other off.
        /// </summary>
        private bool isOutSideAngle;
        private bool isInSideAngle;

        #region CONSTRUCTORS

        /// <summary>
        /// Builds the dialog state for one dialog type, and the order of the steps matters. The
        /// setters used here read ModifyDialogType, StructureList and Save_StructureList, so those
        /// values must exist before the setters that call ReadStructures run.
        /// </summary>
        public NetWorkData(ModifyDialogType modifydialogtype)
        {
            // These two values are set before the area check, so they are also set on an object
            // whose constructor returns early.
            this.IsOutSideAngle = true;
            this.IsCopy = false;
            this.SelectedArea = null;
            // check stays true when every structure is allowed; with an area filter it becomes
            // true only if an area was actually picked.
            bool check = true;
            if (!Settings.Default.AllStructure)
            {
                check = false;
                this.SelectedArea = CivilHelper.GetArea();
                if (this.SelectedArea != null)
                {
                    check = true;

                    // With an area the saved start and end names are cleared. The
                    // SelectedNetworkId setter below then preselects no structures, and the
                    // settings branch that builds the snapshot is skipped.
                    Settings.Default.StructureStart = string.Empty;
                    Settings.Default.StructureEnd = string.Empty;
                }
            }

            // Without an area the constructor stops here, leaving every list and collection null
            // and AlleDatenGesammelt false.
            if (!check)
            {
                return;
            }

            this.ListNetworkPipIds = new List<ObjectId>();
            this.ListNetworkStructureIds = new List<ObjectId>();
            this.Name_Corridor = string.Empty;
            this.List_Codestilsatz = new List<string>();
            this.List_LabelStylesAlignment = new List<string>();
            this.List_LabelStylesProfile = new List<string>();
            this.List_ProfileStyles = new List<string>();
            this.List_AlignmentStyles = new List<string>();
            this.List_Layer = new List<string>();
            this.List_Assembly = new ObservableCollection<string>();
            this.ListAnschlussnetz = new ObservableCollection<string>();

            // Set before any setter that calls ReadStructures, which returns at once in Hoehe
            // mode, and before SetDataPipe, which chooses slope signs by mode.
            this.ModifyDialogType = modifydialogtype;
            // Both row collections must exist before the Anschlussnetz assignment below, because
            // its setter runs ReadStructures, and that method clears them.
            this.StructureList = new ObservableCollection<StructureData>();
            this.Save_StructureList = new ObservableCollection<StructureData>();
            this.Katalogs = new ObservableCollection<string>();
            this.Katalogs_Schacht = new ObservableCollection<string>();
            this.Startschacht = string.Empty;
            this.Endschacht = string.Empty;
            // Start and end are still null here, so the setter skips its rebuild; StructureList is
            // empty, so the text is left alone and the next line sets it.
            this.RichtungGefaelle = true;
            this.TextGefaelleSteigung = Resources.Gefaelle_Text;
            this.IsSetAbgleichen = false;
            // Two decimal places is the starting precision.
            this.Genauigkeit = 2;
            // Three choices for Schachtanpassen, and the first one is preselected below.
            this.Anpassen = new List<string>();
            this.Anpassen.Add(Resources.immer);
            this.Anpassen.Add(Resources.nicht);
            this.Anpassen.Add(Resources.kleiner);
            this.Schachtanpassen = Resources.immer;
            this.AlleDatenGesammelt = false;
            this.VisibleVolume = "Visible";
            this.VisibleReport = "Visible";

            // ChangeOrGenerate2 sets VisibleReport and ChangeOrGenerate1 sets VisibleVolume, so
            // these two lines replace the "Visible" values assigned just above whenever a saved
            // flag is false.
            this.ChangeOrGenerate2 = Settings.Default.CreateVolume;
            this.ChangeOrGenerate1 = Settings.Default.CreateReport;

            this.Volumencreate = Settings.Default.VolumenCreate;
            this.AlleAendern = false;
            this.Intervalle_Tangente = Settings.Default.Tangente;
            this.Intervalle_Bogen = Settings.Default.Bogen;
            this.VerlaengernStart = Settings.Default.VerlaengernStart;
            this.VerlaengernEnd = Settings.Default.VerlaengernEnd;
            this.VolumenStart = Settings.Default.VolumenStart;
            this.VolumenEnd = Settings.Default.VolumenEnd;
            this.AbsturzimSchacht = Settings.Default.AbsturzimSchacht;
            // The setter runs ReadStructures at once, while StartStructureId and EndStructureId
            // are still unset.
            this.Anschlussnetz = Settings.Default.Anschlussnetz;
            this.Abzweigeeinbeziehen = Settings.Default.Abzweigeeinbeziehen;
            // The setter passes the value to GetAnschlussnetz on every assignment.
            this.Anschlussnetzeinbeziehen = Settings.Default.Anschlussnetzeinbeziehen;
            // GetListForProfile runs once on each path through the constructor: here outside
            // Profiles mode, with its result ignored, and further down in Profiles mode, where a
            // false result is reported.
            if (!this.ModifyDialogType.Equals(ModifyDialogType.Profiles))
            {
                this.GetListForProfile();
            }

            // If no network carries the saved name, FirstOrDefault gives a default pair with a
            // null key and a null name. The assignment runs the SelectedNetworkId setter, which
            // outside Hoehe mode loads the structures and selects start and end by their saved
            // names, and each of those selections rereads the rows.
            this.AllNetworks = NetworkHelper.GetAllNetworks();
            this.SelectedNetworkId =
                this.AllNetworks.FirstOrDefault(n => n.Value == Settings.Default.SelectedNetwork);
            this.Headerunit = Resources.Rotation;
            // Falls back to an Assemblies folder next to the install directory's parent when the
            // saved folder no longer exists.
            this.AssembliesPath = Settings.Default.AssembliesPath;
            if (!Directory.Exists(Settings.Default.AssembliesPath))
            {
                this.AssembliesPath = ModifyPipeNetworkAddin.InstallDir + @"\..\Assemblies\";
            }
            this.AssemblyDefinitionFile = Settings.Default.AssemblyDefinitionFile;
            // A null, empty or missing definition file is replaced by Resources.AssemblyFileName
            // in that same fallback folder.
            if (this.AssemblyDefinitionFile == null || this.AssemblyDefinitionFile.Length <= 0 ||
                !File.Exists(this.AssemblyDefinitionFile))
            {
                this.AssemblyDefinitionFile = ModifyPipeNetworkAddin.InstallDir + @"\..\Assemblies\"
                                              + Resources.AssemblyFileName;
            }

            // Hoehe mode builds no catalogs and no snapshot here.
            if (!this.ModifyDialogType.Equals(ModifyDialogType.Hoehe))
            {
                this.CreateKatalog();

                // Both saved names must be non-empty; they are blank after an area was picked.
                if (!Settings.Default.StructureStart.Equals(string.Empty)
                    && !Settings.Default.StructureEnd.Equals(string.Empty))
                {
                    if (this.ModifyDialogType == ModifyDialogType.Deckel)
                    {
                        this.GetPipeList();
                    }

                    // Profiles mode turns off Change_Schacht on every row before the snapshot, so
                    // the copies hold false as well.
                    if (this.ModifyDialogType.Equals(ModifyDialogType.Profiles))
                    {
                        for (int i = 0; i <= this.StructureList.Count - 1; i++)
                        {
                            this.StructureList[i].Change_Schacht = false;
                        }
                    }

                    // Adds copies of the rows to Save_StructureList, which still holds any copies
                    // added by the rereads triggered earlier in this constructor.
                    for (int c = 0; c <= this.StructureList.Count - 1; c++)
                    {
                        this.Save_StructureList.Add(this.StructureList[c].Copy());
                    }
                }
            }

            if (this.ModifyDialogType.Equals(ModifyDialogType.Profiles))
            {
                if (!this.GetListForProfile())
                {
                    MessageBox.Show(Resources.Assembliesno);
                }
            }

            // Loading is finished; in Gefaelle mode AlleAendern starts switched on.
            this.AlleDatenGesammelt = true;
            if (this.ModifyDialogType.Equals(ModifyDialogType.Gefaelle))
            {
                this.AlleAendern = true;
            }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Saves the properties into the settings.
        /// </summary>
        public void SaveProperties()
        {
            // Writes the current choices back to Settings.Default and persists them; the next
            // constructor reads them as its defaults.
            Settings.Default.Arbeitsraumbreite = this.Arbeitsraumbreite;
            Settings.Default.Arbeitsraumhoehe = this.Arbeitsraumhoehe;
            Settings.Default.Layer = this.Layer;
            Settings.Default.SolidLayer = this.SolidLayer;
            Settings.Default.AlignmentStyle = this.AlignmentStyle;
            Settings.Default.ProfileStyle = this.ProfileStyle;
            Settings.Default.Codestil = this.Codestilsatz;
            Settings.Default.AlignmentLabelStyle = this.AlignmentLabelStyle;
            Settings.Default.ProfileLabelStyle = this.ProfileLabelStyle;
            // A chosen surface must appear in AllSurfaces, because First throws
            // InvalidOperationException when no key matches; a null ID stores an empty name.
            Settings.Default.DGM_Bestand = (ObjectId)this.DGM_BestandID != ObjectId.Null
                                               ? this.AllSurfaces.First(s => s.Key == (ObjectId)this.DGM_BestandID).Value
                                               : string.Empty;
            Settings.Default.DGM_Planung = (ObjectId)this.DGM_PlanungID != ObjectId.Null
                                               ? this.AllSurfaces.First(s => s.Key == (ObjectId)this.DGM_PlanungID).Value
                                               : string.Empty;
            Settings.Default.VolumenCreate = this.Volumencreate;
            Settings.Default.CreateVolume = this.ChangeOrGenerate2;
            Settings.Default.CreateReport = this.ChangeOrGenerate1;
            Settings.Default.VolumenStart = this.VolumenStart;
            Settings.Default.VolumenEnd = this.VolumenEnd;
            Settings.Default.Reportdatei = this.Reportdatei;
            Settings.Default.Anschlussnetz = this.Anschlussnetz;
            Settings.Default.Abzweigeeinbeziehen = this.Abzweigeeinbeziehen;
            Settings.Default.Anschlussnetzeinbeziehen = this.Anschlussnetzeinbeziehen;
            Settings.Default.Tangente = this.Intervalle_Tangente;
            Settings.Default.Bogen = this.Intervalle_Bogen;
            Settings.Default.VerlaengernStart = this.VerlaengernStart;
            Settings.Default.VerlaengernEnd = this.VerlaengernEnd;
            Settings.Default.VolumenStart = this.VolumenStart;
            Settings.Default.VolumenEnd = this.VolumenEnd;
            Settings.Default.VolumenCreate = this.Volumencreate;
            Settings.Default.AbsturzimSchacht = this.AbsturzimSchacht;
            // A default pair has a null Value, which is stored as an empty string.
            Settings.Default.SelectedNetwork = this.SelectedNetworkId.Value ?? string.Empty;
            // Structures are stored by name, and the next SelectedNetworkId assignment matches
            // them by name again.
            Settings.Default.StructureStart = this.StartStructureId?.Value ?? string.Empty;
            Settings.Default.StructureEnd = this.EndStructureId?.Value ?? string.Empty;
            // Without Save the values live only in memory for this session.
            Settings.Default.Save();
        }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// The setter replaces the collection and raises the event through NotifyPropertyChanged,
        /// which takes the name "StructureList" from CallerMemberName.
        /// </summary>
        public ObservableCollection<StructureData> StructureList
        {
            get
            {
                return this.structureList;
            }

            set
            {
                this.structureList = value;
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Direction of the slope shown in the dialog. In Gefaelle mode with both structures
        /// chosen, every assignment rebuilds the rows, even when the value does not change, and it
        /// always refreshes the heading text.
        /// </summary>
        public bool RichtungGefaelle
        {
            get
            {
                return this.richtungGefaelle;
            }

            set
            {
                this.richtungGefaelle = value;

                // The rebuild needs both a start and an end structure.
                if (this.StartStructureId != null && this.EndStructureId != null)
                {
                    if (this.ModifyDialogType.Equals(ModifyDialogType.Gefaelle))
                    {
                        // AlleAendern is switched off and AlleDatenGesammelt is false for the
                        // length of the rebuild; both are restored afterwards.
                        bool isalle = this.AlleAendern;
                        this.AlleAendern = false;
                        this.StructureList.Clear();
                        this.Save_StructureList.Clear();
                        this.AlleDatenGesammelt = false;
                        // The read runs from the end structure to the start structure, the reverse
                        // of the first call in ReadStructures.
                        this.ReadAllStructuresBetweenStartAndEnd(
                            this.EndStructureId.GetValueOrDefault().Key,
                            this.StartStructureId.GetValueOrDefault().Key);
                        if (this.ModifyDialogType.Equals(ModifyDialogType.Deckel))
                        {
                            this.GetPipeList();
                        }

                        // Refreshes the snapshot so Save_StructureList matches the rows that were
                        // just read.
                        for (int i = 0; i <= this.StructureList.Count - 1; i++)
                        {
                            this.Save_StructureList.Add(this.StructureList[i].Copy());
                        }

                        this.AlleAendern = isalle;
                        this.AlleDatenGesammelt = true;
                    }
                }

                // The unit comes from the second row, so at least two rows are needed; with fewer
                // rows the previous text stays.
                if (this.StructureList.Count > 1)
                {
                    if (this.richtungGefaelle)
                    {
                        this.TextGefaelleSteigung = Resources.Gefaellein + this.StructureList[1].Slopeunit;
                    }
                    else
                    {
                        this.TextGefaelleSteigung = Resources.Steigungin + this.StructureList[1].Slopeunit;
                    }
                }

                // The event is raised after the rebuild, so listeners see the new rows.
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.RichtungGefaelle)));
            }
        }

        public bool AlleAendern
        {
            get
            {
                return this.alleAendern;
            }

            set
            {
                this.alleAendern = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.AlleAendern)));
            }
        }

        public bool IsCopy
        {
            get
            {
                return this.isCopy;
            }

            set
            {
                this.isCopy = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.IsCopy)));
            }
        }

        public List<string> List_LabelStylesAlignment
        {
            get
            {
                return this.list_LabelStylesAlignment;
            }

            set
            {
                this.list_LabelStylesAlignment = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.List_LabelStylesAlignment)));
            }
        }

        public List<string> List_Codestilsatz
        {
            get
            {
                return this.list_Codestilsatz;
            }

            set
            {
                this.list_Codestilsatz = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.List_Codestilsatz)));
            }
        }

        public List<string> List_LabelStylesProfile
        {
            get
            {
                return this.list_LabelStylesProfile;
            }

            set
            {
                this.list_LabelStylesProfile = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.List_LabelStylesProfile)));
            }
        }

        public List<string> List_AlignmentStyles
        {
            get
            {
                return this.list_AlignmentStyles;
            }

            set
            {
                this.list_AlignmentStyles = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.List_AlignmentStyles)));
            }
        }

        public List<string> List_ProfileStyles
        {
            get
            {
                return this.list_ProfileStyles;
            }

            set
            {
                this.list_ProfileStyles = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.List_ProfileStyles)));
            }
        }

        public List<string> List_Layer
        {
            get
            {
                return this.list_Layer;
            }

            set
            {
                this.list_Layer = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.List_Layer)));
            }
        }

        public string AssemblyDefinitionFile
        {
            get
            {
                return this.assemblyDefinitionFile;
            }

            set
            {
                this.assemblyDefinitionFile = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.AssemblyDefinitionFile)));
            }
        }

        public string AssembliesPath
        {
            get
            {
                return this._AssembliesPath;
            }

            set
            {
                this._AssembliesPath = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.AssembliesPath)));
            }
        }

        public ObservableCollection<string> List_Assembly
        {
            get
            {
                return this.list_Assembly;
            }

            set
            {
                this.list_Assembly = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.List_Assembly)));
            }
        }

        public double Intervalle_Bogen
        {
            get
            {
                return this.intervalle_Bogen;
            }

            set
            {
                this.intervalle_Bogen = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Intervalle_Bogen)));
            }
        }

        public double Intervalle_Tangente
        {
            get
            {
                return this.intervalle_Tangente;
            }

            set
            {
                this.intervalle_Tangente = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Intervalle_Tangente)));
            }
        }

        public bool VerlaengernStart
        {
            get
            {
                return this.verlaengernStart;
            }

            set
            {
                this.verlaengernStart = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.VerlaengernStart)));
            }
        }

        public bool VerlaengernEnd
        {
            get
            {
                return this.verlaengernEnd;
            }

            set
            {
                this.verlaengernEnd = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.VerlaengernEnd)));
            }
        }

        public bool AbsturzimSchacht
        {
            get
            {
                return this.absturzimSchacht;
            }

            set
            {
                this.absturzimSchacht = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.AbsturzimSchacht)));
            }
        }

        public bool VolumenStart
        {
            get
            {
                return this.volumenStart;
            }

            set
            {
                this.volumenStart = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.VolumenStart)));
            }
        }

        public bool VolumenEnd
        {
            get
            {
                return this.volumenEnd;
            }

            set
            {
                this.volumenEnd = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.VolumenEnd)));
            }
        }

        public bool Volumencreate
        {
            get
            {
                return this.volumencreate;
            }

            set
            {
                this.volumencreate = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Volumencreate)));
            }
        }

        /// <summary>
        /// The surface IDs are typed as DataObjectId; SaveProperties casts them to ObjectId to
        /// compare them with the keys of AllSurfaces.
        /// </summary>
        public DataObjectId DGM_PlanungID
        {
            get
            {
                return this._dGM_PlanungID;
            }

            set
            {
                this._dGM_PlanungID = value;
                this.NotifyPropertyChanged(nameof(this.DGM_PlanungID));
            }
        }

        public DataObjectId DGM_BestandID
        {
            get
            {
                return this._dGM_BestandID;
            }

            set
            {
                this._dGM_BestandID = value;
                this.NotifyPropertyChanged(nameof(this.DGM_BestandID));
            }
        }

        public string Layer
        {
            get
            {
                return this.layer;
            }

            set
            {
                this.layer = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Layer)));
            }
        }

        public string AlignmentStyle
        {
            get
            {
                return this.alignmentStyle;
            }

            set
            {
                this.alignmentStyle = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.AlignmentStyle)));
            }
        }

        public string AlignmentLabelStyle
        {
            get
            {
                return this.alignmentLabelStyle;
            }

            set
            {
                this.alignmentLabelStyle = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.AlignmentLabelStyle)));
            }
        }

        public string Codestilsatz
        {
            get
            {
                return this.codestilsatz;
            }

            set
            {
                this.codestilsatz = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Codestilsatz)));
            }
        }

        public string ProfileStyle
        {
            get
            {
                return this.profileStyle;
            }

            set
            {
                this.profileStyle = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.ProfileStyle)));
            }
        }

        public string ProfileLabelStyle
        {
            get
            {
                return this.profileLabelStyle;
            }

            set
            {
                this.profileLabelStyle = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.ProfileLabelStyle)));
            }
        }

        public string SolidLayer
        {
            get
            {
                return this.solidlayer;
            }

            set
            {
                this.solidlayer = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.SolidLayer)));
            }
        }

        public double Arbeitsraumbreite
        {
            get
            {
                return this.arbeitsraumbreite;
            }

            set
            {
                this.arbeitsraumbreite = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Arbeitsraumbreite)));
            }
        }

        public double Arbeitsraumhoehe
        {
            get
            {
                return this.arbeitsraumhoehe;
            }

            set
            {
                this.arbeitsraumhoehe = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Arbeitsraumhoehe)));
            }
        }

        public string TextGefaelleSteigung
        {
            get
            {
                return this.textGefaelleSteigung;
            }

            set
            {
                this.textGefaelleSteigung = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.TextGefaelleSteigung)));
            }
        }

        public string Startschacht
        {
            get
            {
                return this.startschacht;
            }

            set
            {
                this.startschacht = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Startschacht)));
            }
        }

        public bool Abzweigeeinbeziehen
        {
            get
            {
                return this.abzweigeeinbeziehen;
            }

            set
            {
                this.abzweigeeinbeziehen = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Abzweigeeinbeziehen)));
            }
        }

        public bool Anschlussnetzeinbeziehen
        {
            get
            {
                return this.anschlussnetzeinbeziehen;
            }

            set
            {
                // GetAnschlussnetz is called before the event is raised.
                this.anschlussnetzeinbeziehen = value;

                this.GetAnschlussnetz(value);

                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Anschlussnetzeinbeziehen)));
            }
        }

        public string Anschlussnetz
        {
            get
            {
                return this.anschlussnetz;
            }

            // Every assignment, even one with an unchanged value, reruns ReadStructures after
            // notifying listeners.
            set
            {
                this.anschlussnetz = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Anschlussnetz)));

                this.ReadStructures();
            }
        }

        public ObservableCollection<string> ListAnschlussnetz
        {
            get
            {
                return this.listanschlussnetz;
            }

            set
            {
                this.listanschlussnetz = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.ListAnschlussnetz)));
            }
        }

        public string Endschacht
        {
            get
            {
                return this.endschacht;
            }

            set
            {
                this.endschacht = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Endschacht)));
            }
        }

        public string Headerunit
        {
            get
            {
                return this.headerunit;
            }

            set
            {
                this.headerunit = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Headerunit)));
            }
        }

        public ObservableCollection<string> Katalogs
        {
            get
            {
                return this.katalogs;
            }

            set
            {
                this.katalogs = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Katalogs)));
            }
        }

        public ObservableCollection<string> Katalogs_Schacht
        {
            get
            {
                return this.katalogs_Schacht;
            }

            set
            {
                this.katalogs_Schacht = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Katalogs_Schacht)));
            }
        }

        /// <summary>
        /// Holds one of the three texts in Anpassen; the constructor starts it at Resources.immer.
        /// </summary>
        public string Schachtanpassen
        {
            get
            {
                return this.schachtanpassen;
            }

            set
            {
                this.schachtanpassen = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Schachtanpassen)));
            }
        }

        public List<string> Anpassen
        {
            get
            {
                return this.anpassen;
            }

            set
            {
                this.anpassen = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Anpassen)));
            }
        }

        /// <summary>
        /// A plain auto-property without change notification; the constructor sets it to false.
        /// </summary>
        public bool IsSetAbgleichen { get; set; }

        public bool AlleDatenGesammelt
        {
            get
            {
                return this.alleDatenGesammelt;
            }

            set
            {
                this.alleDatenGesammelt = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.AlleDatenGesammelt)));
            }
        }

        public int Genauigkeit
        {
            get
            {
                return this.genauigkeit;
            }

            set
            {
                this.genauigkeit = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Genauigkeit)));
            }
        }

        /// <summary>
        /// Besides the visibility switch, DimensionChanged reads this flag: when it is true a
        /// dimension change spreads to every matching row, not only to rows of the same structure.
        /// </summary>
        public bool ChangeOrGenerate1
        {
            get
            {
                return this.changeMaterial;
            }

            set
            {
                this.changeMaterial = value;
                // VisibleVolume is given the strings "Visible" or "Collapsed", which match the
                // names of the WPF Visibility values.
                if (this.changeMaterial)
                {
                    this.VisibleVolume = "Visible";
                }
                else
                {
                    this.VisibleVolume = "Collapsed";
                }

                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.ChangeOrGenerate1)));
            }
        }

        /// <summary>
        /// DimensionChanged_Schacht reads this flag in the same way for structure dimensions; the
        /// setter also switches VisibleReport.
        /// </summary>
        public bool ChangeOrGenerate2
        {
            get
            {
                return this.changeMaterial_Schacht;
            }

            set
            {
                this.changeMaterial_Schacht = value;
                if (this.changeMaterial_Schacht)
                {
                    this.VisibleReport = "Visible";
                }
                else
                {
                    this.VisibleReport = "Collapsed";
                }

                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.ChangeOrGenerate2)));
            }
        }

        public string VisibleVolume
        {
            get
            {
                return this.visibleVolume;
            }

            set
            {
                this.visibleVolume = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.VisibleVolume)));
            }
        }

        public string VisibleReport
        {
            get
            {
                return this.visibleReport;
            }

            set
            {
                this.visibleReport = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.VisibleReport)));
            }
        }

        public string Reportdatei
        {
            get
            {
                return this.reportdatei;
            }

            set
            {
                this.reportdatei = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Reportdatei)));
            }
        }

        public string Reportpath
        {
            get
            {
                return this.reportpath;
            }

            set
            {
                this.reportpath = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.Reportpath)));
            }
        }

        public ModifyDialogType ModifyDialogType
        {
            get
            {
                return this.modifyDialogType;
            }

            set
            {
                this.modifyDialogType = value;
                this.PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(this.ModifyDialogType)));
            }
        }

        /// <summary>
        /// Key and name pairs from NetworkHelper.GetAllNetworks, filled once by the constructor.
        /// </summary>
        public List<KeyValuePair<ObjectId, string>> AllNetworks { get; set; }

        /// <summary>
        /// Selecting a network reloads the choices that depend on it. Outside Hoehe mode it loads
        /// the network's structures and preselects start and end from the saved names; in Hoehe
        /// mode it loads the network's pipes instead.
        /// </summary>
        public KeyValuePair<ObjectId, string> SelectedNetworkId
        {
            get
            {
                return this._selectedNetworkId;
            }

            set
            {
                this._selectedNetworkId = value;
                if (this.modifyDialogType != ModifyDialogType.Hoehe)
                {
                    this.AllStructures = NetworkHelper.GetListOfStructures(value.Key);
                    // Casting each pair to a nullable type lets FirstOrDefault return null when no
                    // name matches, instead of a default pair; the assignment reruns
                    // ReadStructures.
                    this.StartStructureId =
                        this.AllStructures.Where(
                            n => n.Value == Settings.Default.StructureStart)
                            .Select(n => (KeyValuePair<ObjectId, string>?)n).FirstOrDefault();
                    this.Startschacht = this.StartStructureId?.Value ?? string.Empty;
                    this.EndStructureId =
                        this.AllStructures.Where(n => n.Value == Settings.Default.StructureEnd)
                            .Select(n => (KeyValuePair<ObjectId, string>?)n).FirstOrDefault();
                    this.Endschacht = this.EndStructureId?.Value ?? string.Empty;
                }
                else
                {
                    // In Hoehe mode the user chooses a pipe, and SelectedPipeId then supplies the
                    // structures.
                    this.AllPipes = NetworkHelper.GetListOfPipes(value.Key);
                }

                this.NotifyPropertyChanged(nameof(this.SelectedNetworkId));
            }
        }

        public List<KeyValuePair<ObjectId, string>> AllPipes
        {
            get
            {
                return this._allPipes;
            }

            set
            {
                this._allPipes = value;
                this.NotifyPropertyChanged(nameof(this.AllPipes));
            }
        }

        /// <summary>
        /// Choosing a pipe loads the structures connected to it and makes the first of them the
        /// start structure, which in Hoehe mode also picks an end structure and the height list.
        /// </summary>
        public KeyValuePair<ObjectId, string>? SelectedPipeId
        {
            get
            {
                return this._selectedPipeId;
            }

            set
            {
                this._selectedPipeId = value;
                this.NotifyPropertyChanged(nameof(this.SelectedPipeId));
                // Clearing the selection passes a default ObjectId to the helper.
                this.AllStructures = NetworkHelper.GetListOfStructuresConnectedToPipe(value?.Key ?? default);
                this.NotifyPropertyChanged(nameof(this.AllStructures));
                // FirstOrDefault here works on non-nullable pairs, so an empty list gives a
                // default pair rather than null, and the start setter's null check still passes.
                this.StartStructureId = this.AllStructures.FirstOrDefault();
                this.NotifyPropertyChanged(nameof(this.StartStructureId));
            }
        }

        public List<KeyValuePair<ObjectId, string>> AllStructures
        {
            get
            {
                return this._allStructures;
            }

            set
            {
                this._allStructures = value;
                this.NotifyPropertyChanged(nameof(this.AllStructures));
            }
        }

        /// <summary>
        /// The setter mirrors the name into Startschacht, notifies for both properties and then
        /// rereads the rows. In Hoehe mode it also picks the end structure and loads heights.
        /// </summary>
        public KeyValuePair<ObjectId, string>? StartStructureId
        {
            get
            {
                return this._startStructureId;
            }

            set
            {
                this._startStructureId = value;
                this.Startschacht = this._startStructureId?.Value ?? string.Empty;
                this.NotifyPropertyChanged(nameof(this.StartStructureId));
                this.NotifyPropertyChanged(nameof(this.Startschacht));
                this.ReadStructures();
                if (this.ModifyDialogType == ModifyDialogType.Hoehe && this._startStructureId != null)
                {
                    // The end becomes the first structure whose name differs from the start. For
                    // example, with structures S1 and S2 on the chosen pipe and S1 as the start,
                    // the end becomes S2.
                    this.EndStructureId = this.AllStructures?.FirstOrDefault(
                        s => s.Value != this._startStructureId?.Value);
                    this.GetHeightList();
                }
            }
        }

        /// <summary>
        /// Like the start setter, this mirrors the name into Endschacht and reruns ReadStructures
        /// on every assignment.
        /// </summary>
        public KeyValuePair<ObjectId, string>? EndStructureId
        {
            get
            {
                return this._endStructureId;
            }

            set
            {
                this._endStructureId = value;
                this.Endschacht = this.EndStructureId?.Value ?? string.Empty;
                this.NotifyPropertyChanged(nameof(this.EndStructureId));
                this.NotifyPropertyChanged(nameof(this.Endschacht));
                this.ReadStructures();
            }
        }

        public bool IsOutSideAngle
        {
            get
            {
                return this.isOutSideAngle;
            }

            set
            {
                // The inequality check ends the mutual calls: setting IsOutSideAngle to true sets
                // IsInSideAngle to false, and that setter sees true and false differ, stores
                // false, and does not turn IsOutSideAngle off again because its own value is
                // false. Setting one flag to false leaves the other unchanged.
                if (this.isOutSideAngle != value)
                {
                    this.isOutSideAngle = value;
                    if (this.isOutSideAngle)
                    {
                        this.IsInSideAngle = false;
                    }

                    this.PropertyChanged?.Invoke(
                        this,
                        new PropertyChangedEventArgs(nameof(this.IsOutSideAngle)));
                }
            }
        }

        public bool IsInSideAngle
        {
            get
            {
                return this.isInSideAngle;
            }

            set
            {
                if (this.isInSideAngle != value)
                {
                    this.isInSideAngle = value;
                    if (this.isInSideAngle)
                    {
                        this.IsOutSideAngle = false;
                    }

                    this.PropertyChanged?.Invoke(
                        this,
                        new PropertyChangedEventArgs(nameof(this.IsInSideAngle)));
                }
            }
        }
        #endregion

        #region EventHandler

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no argument the compiler supplies the calling member's name, so calls from inside a
        /// setter name that property.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
