using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace ModifyPressurePipeNetwork.Model;

public partial class SolidPressureNetworkModel
{
    private ObjectId _selectedPressurePipeNetwork;
    private Dictionary<ObjectId, string> _pipeRuns;
    private KeyValuePair<ObjectId, string> _selectedPressureRun;
    private ObjectId _selectedAssembly;
    private ObjectId<LayerTableRecord> _corridorLayerId;
    private ObjectId _selectedCodeSetStyle;
    private ObjectId<Surface> _existingSurface;
    private ObjectId<Surface> _planningSurface;

    /// <summary>
    /// The pipe run (entry of PipeRuns, keyed by its alignment) the corridor is built along.
    /// </summary>
    public KeyValuePair<ObjectId, string> SelectedPressureRun
    {
        get => _selectedPressureRun;
        set
        {
            _selectedPressureRun = value;
            NotifyPropertyChanged(nameof(SelectedPressureRun));
        }
    }
}

internal static class EnumerableExtensions
{
    /// <summary>
    /// .NET 6's FirstOrDefault with a default value, for net48.
    /// </summary>
    public static T FirstOrDefault<T>(this IEnumerable<T> source, T defaultValue)
    {
        foreach (var item in source)
            return item;
        return defaultValue;
    }
}
