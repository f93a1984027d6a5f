/*
 * Holds the inputs a form edits for pressure pipe network solids: network, pipe runs, assembly,
 * corridor layer, code set style, existing and planning surfaces, and tangent and curve intervals.
 * Each list of choices maps an ObjectId to a display name. The constructor loads these lists from
 * the active Civil document. It then preselects the entries whose names match the last choices
 * stored in settings. SaveSettings writes the current choices back by name. Choosing a network
 * reloads the pipe runs for that network.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using ModifyPressurePipeNetwork.Helpers;
using ModifyPressurePipeNetwork.Properties;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace ModifyPressurePipeNetwork.Model;

public partial class SolidPressureNetworkModel : INotifyPropertyChanged
{
    /// <summary>
    /// Non-generic list: the element type of the selected runs is not checked here.
    /// </summary>
    private IList _selectedPipeRuns;
    private double _tangentInterval;
    private double _curveInterval;
    
    
    public Dictionary<ObjectId, string> PressurePipeNetworks { get; set; }

    /// <summary>
    /// The setter replaces PipeRuns with the runs of the new network. SelectedPipeRuns is left
    /// unchanged, so it can still hold runs from the previous network.
    /// </summary>
    public ObjectId SelectedPressurePipeNetwork
    {
        get => _selectedPressurePipeNetwork;
        set
        {
            _selectedPressurePipeNetwork = value;
            NotifyPropertyChanged(nameof(SelectedPressurePipeNetwork));
            PipeRuns = PressurePipeNetworkHelper.GetPipeRunsFromNetwork(value);
            NotifyPropertyChanged(nameof(PipeRuns));
        }
    }
    
    public Dictionary<ObjectId, string> PipeRuns
    {
        get => _pipeRuns;
        set
        {
            _pipeRuns = value;
            NotifyPropertyChanged(nameof(PipeRuns));
        }
    }
    
    public IList SelectedPipeRuns
    {
        get => _selectedPipeRuns;
        set
        {
            _selectedPipeRuns = value;
            NotifyPropertyChanged(nameof(SelectedPipeRuns));
        }
    }
    
    public Dictionary<ObjectId, string> AllAssemblies { get; set; }

    public ObjectId SelectedAssembly
    {
        get => _selectedAssembly;
        set
        {
            _selectedAssembly = value;
            NotifyPropertyChanged(nameof(SelectedAssembly));
        }
    }
    
    public ObjectId<LayerTableRecord> CorridorLayerId
    {
        get => _corridorLayerId;
        set
        {
            _corridorLayerId = value;
            NotifyPropertyChanged(nameof(CorridorLayerId));
        }
    }

    public Dictionary<ObjectId,string> CodeSetStyles { get; set; }

    public ObjectId SelectedCodeSetStyle
    {
        get => _selectedCodeSetStyle;
        set
        {
            _selectedCodeSetStyle = value;
            NotifyPropertyChanged(nameof(SelectedCodeSetStyle));
        }
    }

    public double TangentInterval
    {
        get => _tangentInterval;
        set
        {
            _tangentInterval = value;
            NotifyPropertyChanged(nameof(TangentInterval));
        }
    } 

    public double CurveInterval
    {
        get => _curveInterval;
        set
        {
            _curveInterval = value;
            NotifyPropertyChanged(nameof(CurveInterval));
        }
    }
    
    public ObjectId<Surface> ExistingSurface
    {
        get => _existingSurface;
        set
        {
            _existingSurface = value;
            NotifyPropertyChanged(nameof(ExistingSurface));
        }
    }
    
    public ObjectId<Surface> PlanningSurface
    {
        get => _planningSurface;
        set
        {
            _planningSurface = value;
            NotifyPropertyChanged(nameof(PlanningSurface));
        }
    }
    
    public Dictionary<ObjectId, string> AllLayers { get; set; }
    public Dictionary<ObjectId, string> AllTinSurfaces { get; set; }
    
    public SolidPressureNetworkModel()
    {
        var doc = CivilApplication.ActiveDocument;
        
        AllTinSurfaces = CivilHelper.GetAllTinSurfaces();
        AllLayers = CivilHelper.GetLayerIDS();
        PressurePipeNetworks = PressurePipeNetworkHelper.GetAllPressurePipeNetworks(doc);
        AllAssemblies = CivilHelper.GetAllAssembliesInDrawing(doc);
        CodeSetStyles = CivilHelper.GetCodeSetStyles(doc);

        // Matches the saved layer name. If none matches, the first enumerated layer is used. First
        // throws when AllLayers is empty, because the fallback is evaluated even when a match
        // exists.
        CorridorLayerId = (ObjectId<LayerTableRecord>)AllLayers
            .Where(kv => kv.Value == Settings.Default.CorridorLayerLastSelected)
            .Select(kv => kv.Key)
            .FirstOrDefault(AllLayers.First().Key);
        

        // Same name matching and fallback as the layer. It throws when the drawing has no code set
        // styles.
        SelectedCodeSetStyle = CodeSetStyles
            .Where(kv => kv.Value == Settings.Default.CodeSetStyleLastSelected)
            .Select(kv => kv.Key)
            .FirstOrDefault(CodeSetStyles.First().Key);
        
        // There is no fallback for surfaces. An unmatched name leaves the default ObjectId, and if
        // two surfaces share the name, the first enumerated one wins.
        ExistingSurface = (ObjectId<Surface>)AllTinSurfaces
            .Where(kv => kv.Value == Settings.Default.ExistingSurfaceLastSelected)
            .Select(kv => kv.Key)
            .FirstOrDefault();
    
        PlanningSurface = (ObjectId<Surface>)AllTinSurfaces
            .Where(kv => kv.Value == Settings.Default.PlanningSurfaceLastSelected)
            .Select(kv => kv.Key)
            .FirstOrDefault();
    
        // As with surfaces, an unmatched assembly name leaves the default ObjectId.
        SelectedAssembly = AllAssemblies
            .Where(kv => kv.Value == Settings.Default.AssemblyLastSelected)
            .Select(kv => kv.Key)
            .FirstOrDefault();
        
        // The intervals are restored as stored, without any range check.
        TangentInterval = Settings.Default.TangentIntervalLastSelected;
        CurveInterval = Settings.Default.CurveIntervalLastSelected;
    }
    public event PropertyChangedEventHandler PropertyChanged;
    
    private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Stores display names rather than ObjectIds, and the constructor matches by these names on
    /// the next load. An id missing from its dictionary is saved as "0" for the layer and as an
    /// empty string for the others.
    /// </summary>
    public void SaveSettings()
    {
        Settings.Default.TangentIntervalLastSelected = TangentInterval;
        Settings.Default.CurveIntervalLastSelected = CurveInterval;
        Settings.Default.CorridorLayerLastSelected = AllLayers.TryGetValue(CorridorLayerId, out var layerName) ? layerName : "0";
        Settings.Default.CodeSetStyleLastSelected = CodeSetStyles.TryGetValue(SelectedCodeSetStyle, out var styleName) ? styleName : "";
        // The typed surface id is cast back to a plain ObjectId, because AllTinSurfaces is keyed
        // by ObjectId.
        Settings.Default.ExistingSurfaceLastSelected = AllTinSurfaces.TryGetValue((ObjectId)ExistingSurface, out var existingSurface) ? existingSurface : "";
        Settings.Default.PlanningSurfaceLastSelected = AllTinSurfaces.TryGetValue((ObjectId)PlanningSurface, out var planningSurface) ? planningSurface : "";
        Settings.Default.AssemblyLastSelected = AllAssemblies.TryGetValue(SelectedAssembly, out var assemblyName) ? assemblyName : "";
        

        Settings.Default.Save();
    }
}
