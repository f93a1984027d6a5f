/*
 * Holds the export options and layer choices for an export, and raises PropertyChanged for most
 * bindable values. The constructor gathers the map layers and the default export paths, asks the
 * user to pick the main alignment, and restores the layer and state choices from the stored
 * application settings. Choosing the Flurstueck layer by name also recalculates IsSAGis from that
 * layer. The intersected-layer name is read and written straight through to the application
 * settings instead of being held here.
 */
namespace OkstraGrunderwerb.Data;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;

using AutoCAD.Extensions;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Civil.DatabaseServices;

using Grunderwerb.Geospatial.Data;

using Oklabi.NET;

using OkstraExport.Helper;
using OKSTRA.Model.OklabiHelper;

using OSGeo.MapGuide;

public partial class Settings : INotifyPropertyChanged
{
    private DirectoryInfo _exportDirectory;
    private string _exportPath;

    private DirectoryInfo _exportDirectoryList;
    private string _exportPathList;

    private string _beschreibung1;
    private string _beschreibung2;
    private string _blattNr;

    private bool _exportList = false;
    private bool _exportOkstra = false;

    private bool _addLabels;

    private BundesLand _selectedState;

    public DirectoryInfo ExportDirectory
    {
        get { return _exportDirectory; }
        set
        {
            _exportDirectory = value;
            NotifyPropertyChanged();
        }
    }
    public string ExportPath
    {
        get { return _exportPath; }
        set
        {
            _exportPath = value;
            // Setting the path also replaces ExportDirectory, so bindings to both values are
            // refreshed.
            ExportDirectory = new DirectoryInfo(_exportPath);
            NotifyPropertyChanged(nameof(ExportDirectory));
            NotifyPropertyChanged();
        }
    }

    public DirectoryInfo ExportDirectoryList
    {
        get { return _exportDirectoryList; }
        set
        {
            _exportDirectoryList = value;
            NotifyPropertyChanged();
        }
    }
    public string ExportPathList
    {
        get { return _exportPathList; }
        set
        {
            _exportPathList = value;
            ExportDirectoryList = new DirectoryInfo(_exportPathList);
            NotifyPropertyChanged(nameof(ExportDirectory));
            NotifyPropertyChanged();
        }
    }

    public string Beschreibung1
    {
        get { return _beschreibung1; }
        set
        {
            _beschreibung1 = value;
            NotifyPropertyChanged();
        }
    }
    public string Beschreibung2
    {
        get { return _beschreibung2; }
        set
        {
            _beschreibung2 = value;
            NotifyPropertyChanged();
        }
    }
    public string BlattNr
    {
        get { return _blattNr; }
        set
        {
            _blattNr = value;
            NotifyPropertyChanged();
        }
    }

    public bool ExportLists
    {
        get => _exportList;
        set
        {
            _exportList = value;
            NotifyPropertyChanged();
        }
    }
    public bool ExportOkstra
    {
        get => _exportOkstra;
        set
        {
            _exportOkstra = value;
            NotifyPropertyChanged();
        }
    }

    public bool AddLabels
    {
        get => _addLabels;
        set
        {
            _addLabels = value;
            NotifyPropertyChanged();
        }
    }

    private double _alignmentArcInterval { get; set; }
    public double AlignmentArcInterval
    {
        get => _alignmentArcInterval;
        set
        {
            _alignmentArcInterval = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Resolved again on each read by an exact name match in AllMapLayers; null when no layer has
    /// that name, for example when the name is empty.
    /// </summary>
    public AcMapLayer SelectedFlurstueckLayer => AllMapLayers.FirstOrDefault(l => l.Name == SelectedFlurstueckLayerName);
    private string _selectedFlurstueckLayerName { get; set; }
    public string SelectedFlurstueckLayerName
    {
        get => _selectedFlurstueckLayerName;
        set
        {
            _selectedFlurstueckLayerName = value;
            NotifyPropertyChanged("SelectedFlurstueckLayerName");
            // IsSAGis becomes true only when IsALKIS reports false for the selected layer, and any
            // other result sets it to false. This reads SelectedFlurstueckLayer, so AllMapLayers
            // must already be assigned when this setter runs.
            var _isALKIS = Grunderwerb.Geospatial.Layers.IsALKIS(SelectedFlurstueckLayer);
            if (_isALKIS == true)
            {
                this.IsSAGis = false;
            }
            else if (_isALKIS == false)
            {
                this.IsSAGis = true;
            }
            else
            {
                this.IsSAGis = false;
            }
            NotifyPropertyChanged("IsSAGis");
        }
    }
    public AcMapLayer SelectedIntersectedLayer => AllMapLayers.FirstOrDefault(l => l.Name == SelectedIntersectedLayerName);
    public string SelectedIntersectedLayerName
    {
        // No field backs this property: the value lives in the application settings, and setting
        // it raises no PropertyChanged.
        get => OkstraGrunderwerb.Properties.Settings.Default.IntersectedLayer;
        set => OkstraGrunderwerb.Properties.Settings.Default.IntersectedLayer = value;
    }
    public IEnumerable<AcMapLayer> AllMapLayers { get; set; }

    public ObjectId<LayerTableRecord> BlockLayer { get; set; }


    public IEnumerable<BundesLand> AllStates { get; }
    public BundesLand SelectedState
    {
        get { return _selectedState; }
        set
        {
            _selectedState = value;
            NotifyPropertyChanged();
        }
    }
    public bool IsSAGis { get; set; }

    public Settings()
    {
        // The created instance is not kept.
        _ = new LabelID();

        // Must come before the layer-name assignments below, because those setters look layers up
        // in this list.
        AllMapLayers = Grunderwerb.Geospatial.Layers.GetAllMapLayers().OrderBy(l => l.Name);

        // Both paths come from Helpers.GetFilePath with a suffix. The OKSTRA file always gets
        // .xml, while the list file takes its extension from the stored PathExtension setting.
        ExportPath = Path.ChangeExtension(Helpers.GetFilePath("_okstra"), ".xml");
        ExportPathList = Path.ChangeExtension(Helpers.GetFilePath("_list"), OkstraGrunderwerb.Properties.Settings.Default.PathExtension);

        // Asks the user to pick a centerline alignment; the picked entity becomes MainAlignment.
        var alignment = AlignmentExtensions.PickAlignment("Hauptachse auswählen", false, FlaggedAlignmentType.Centerline);
        MainAlignment = alignment.PickedEntity;
        // The stored layer name is looked up in lower case and replaced by the found layer's own
        // Name. If no layer is found, the name becomes empty, which leaves SelectedFlurstueckLayer
        // null.
        SelectedFlurstueckLayerName = Grunderwerb.Geospatial.Layers.GetLayerByName((OkstraGrunderwerb.Properties.Settings.Default.FlurstueckLayer).ToLower())?.Name ?? "";
        // This setter writes to the application settings, so the resolved name, or an empty
        // string, overwrites the stored IntersectedLayer value.
        SelectedIntersectedLayerName = Grunderwerb.Geospatial.Layers.GetLayerByName(OkstraGrunderwerb.Properties.Settings.Default.IntersectedLayer.ToLower())?.Name ?? "";

        // Starts from the ID of the layer named 0, found by its name through Helpers.
        BlockLayer = (ObjectId<LayerTableRecord>)Helpers.GetLayerIDByLayerName("0");
        AlignmentArcInterval = 0.1;

        _ = new OkstraID();

        AllStates = OKLABIHelper.GetAllStates();

        // A state is matched by its ToString text against the stored States setting; with no
        // match, SelectedState stays null.
        SelectedState = AllStates.FirstOrDefault(s => s.ToString() == OkstraGrunderwerb.Properties.Settings.Default.States);
    }

    #region NotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// A caller inside a property setter can leave out the name, and the compiler passes that
    /// property's name.
    /// </summary>
    private void NotifyPropertyChanged(
        [CallerMemberName] string propertyName = "")
    {
        // The null-conditional call does nothing while no handler is attached, as during
        // construction.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
}
