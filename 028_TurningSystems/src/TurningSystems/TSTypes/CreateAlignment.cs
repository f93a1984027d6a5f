using System.Globalization;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Newtonsoft.Json;
using TurningSystems.Extensions;
using TurningSystems.Model;

namespace TurningSystems.TSTypes;

/// <summary>
/// Places the lines of the chosen turning system at the station of the model's alignment: one
/// alignment per line of the type, and the restricted area beside the edges.
/// </summary>
[Serializable]
public class CreateAlignment
{
    public const string NamePrefix = "TurningSystem";

    public const string RestrictedAreaSuffix = "RestrictedArea";

    /// <summary>
    /// Names of the created alignments by line; ids are looked up again by them.
    /// </summary>
    public Dictionary<TSAlignmentSide, string> TempAlignments;

    /// <summary>
    /// Name written into the restricted area's XData.
    /// </summary>
    public string TempRestrictedArea;

    [JsonIgnore] public ObjectIdCollection TempObjects;

    [JsonIgnore] public Dictionary<TSAlignmentSide, ObjectId<Alignment>> AlignmentsForCorridor;

    public CreateAlignment()
    {
        TempObjects = new ObjectIdCollection();
        AlignmentsForCorridor = new Dictionary<TSAlignmentSide, ObjectId<Alignment>>();
        TempAlignments = new Dictionary<TSAlignmentSide, string>();
    }

    public void Create(TurningSystemModel model)
    {
        TempObjects.Clear();
        AlignmentsForCorridor.Clear();
        TempAlignments.Clear();
        if (model.IdAlignment.IsNull || model.TurningSystem == null)
        {
            return;
        }

        TurningSystem turningSystem = model.TurningSystem;
        turningSystem.SetAlignmentPoints();

        // The type's points have the end of the axis at the origin and the system behind it along
        // negative x; they are turned onto the axis direction at the station (reversed when the
        // system lies ahead of the station) and mirrored when the sides are flipped.
        double station = model.Station.Value;
        Point3d origin = Extensions.Extensions.GetPoint(model.IdAlignment, station);
        double angle = Extensions.Extensions.GetAlignmentDirection(model.IdAlignment, station - model.IdAlignment.GetObject(OpenMode.ForRead).StartingStation);
        if (model.IsAgainstAxisDirection)
        {
            angle += Math.PI;
        }

        string baseName = GetFreeName($"{NamePrefix}_{model.NameAlignment}_{station.ToString("0", CultureInfo.InvariantCulture)}");
        var edges = new Dictionary<TSAlignmentSide, Polyline>();
        foreach (TSAlignmentSide side in turningSystem.AlignmentPoints.Keys.ToList())
        {
            Polyline polyline = turningSystem.GetPolyline(side);
            if (polyline == null || polyline.NumberOfVertices < 2)
            {
                continue;
            }

            Place(polyline, model.IsFlipSides, angle, origin);
            string name = $"{baseName}_{side}";
            ObjectId<Alignment> id = Alignment.Create(CivilApplication.ActiveDocument, name, string.Empty, model.NameLayerTurningSystem, model.NameAlignmentStyle, model.NameAlignmentLabelStyle);
            Extensions.Extensions.AddAlignmentEntities(id, polyline);
            AlignmentsForCorridor.Add(side, id);
            TempAlignments.Add(side, name);
            TempObjects.Add(id);
            if (side == TSAlignmentSide.Left || side == TSAlignmentSide.Right)
            {
                // A fresh copy: the restricted area joins and trims the polylines it is given.
                Polyline edge = turningSystem.GetPolyline(side);
                Place(edge, model.IsFlipSides, angle, origin);
                edges.Add(side, edge);
            }
        }

        DWGObjects.ClearAlignments();
        DWGObjects.ClearProfiles();

        if (edges.ContainsKey(TSAlignmentSide.Left) && edges.ContainsKey(TSAlignmentSide.Right))
        {
            TempRestrictedArea = $"{baseName}_{RestrictedAreaSuffix}";
            ObjectId restrictedArea = turningSystem.GenerateRestrictedArea(edges, model, TempRestrictedArea);
            if (!restrictedArea.IsNull)
            {
                TempObjects.Add(restrictedArea);
            }
        }
    }

    /// <summary>
    /// Looks the created objects up again by their names (ObjectIds are not kept with the saved
    /// model); names no longer in the drawing are skipped.
    /// </summary>
    public void RestoreIds()
    {
        TempObjects.Clear();
        AlignmentsForCorridor.Clear();
        if (TempAlignments != null)
        {
            foreach (var item in TempAlignments)
            {
                if (DWGObjects.Alignments.TryGetValue(item.Value, out ObjectId<Alignment> id))
                {
                    AlignmentsForCorridor.Add(item.Key, id);
                    TempObjects.Add(id);
                }
            }
        }

        if (!string.IsNullOrEmpty(TempRestrictedArea))
        {
            foreach (ObjectId id in Extensions.Extensions.GetRestrictedAreas(TempRestrictedArea))
            {
                TempObjects.Add(id);
            }
        }
    }

    private static void Place(Polyline polyline, bool flipSides, double angle, Point3d origin)
    {
        if (flipSides)
        {
            polyline.Mirror();
        }

        polyline.RotateMovePolyLine(angle, origin);
    }

    /// <summary>
    /// A second turning system at the same station gets a number, so the names of its lines stay
    /// unique and still end with their side.
    /// </summary>
    private static string GetFreeName(string name)
    {
        string result = name;
        for (int i = 1; DWGObjects.Alignments.Keys.Any(k => k.StartsWith(result + "_")); i++)
        {
            result = $"{name}({i})";
        }

        return result;
    }
}
