/*
 * Imports each checked point entry of the import model into the Civil 3D drawing as COGO points,
 * one per linked OKSTRA point or tree. Each entry first gets a group name, which is written into
 * every new point's raw description. A point group then selects those points by that raw
 * description. Plain points also get a marker rotation and a point-number property, and their
 * mapping can be saved. Trees get tree properties instead and are never saved to the mapping.
 */
using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;

namespace OKSTRA.Model.Import;

/// <summary>
/// Handles the import of points and trees from the import model into AutoCAD.
/// </summary>
public class ImportPoints
{
    /// <summary>
    /// Executes the import of all checked points/trees in the given <paramref name="importModel"/>.
    /// </summary>
    /// <param name="ta">The AutoCAD transaction.</param>
    /// <param name="importModel">The import model containing the points to import.</param>
    public static void Execute(Transaction ta, ImportModel importModel)
    {
        foreach (var exPoint in importModel.PointsToImport.Where(p => p.IsChecked))
        {
            var groupName = GetGroupName(exPoint);

            if (exPoint.IsTree)
                ImportTrees(exPoint, groupName, ta, importModel);
            else
                ImportPointsNormal(exPoint, groupName, ta, importModel);

            // Runs after the entry's points are added, so an existing group's Update picks up the
            // new points.
            EnsurePointGroup(groupName, importModel);
        }
    }

    private static string GetGroupName(ImportObject exPoint)
    {
        if (exPoint.IsTree)
            return "OKSTRA_baum_" + exPoint.OkstraType;

        // Example: OkstraType "X" with an empty OkstraType2 gives "OKSTRA_X". A non-empty
        // OkstraType2 is used as the group name unchanged.
        return string.IsNullOrEmpty(exPoint.OkstraType2)
            ? "OKSTRA_" + exPoint.OkstraType
            : exPoint.OkstraType2;
    }

    private static void ImportPointsNormal(ImportObject exPoint, string groupName, Transaction ta, ImportModel importModel)
    {
        foreach (var p in exPoint.LinkedPointObjects)
        {
            // A failure on one point is logged and skipped, so the remaining points and the
            // mapping save still run.
            try
            {
                var basePoint = CreateBasePoint(importModel, GeometryConverter.ConvertPoint(p.Punktgeometrie), exPoint, groupName);
                // Only the first symbol's angle is used, converted to the AutoCAD convention. A
                // point with no symbol gets rotation 0.
                basePoint.MarkerRotation = p.hat_Symbol.Any()
                    ? AngleConverter.OkSTRAtoAutoCAD(p.hat_Symbol.First().Drehwinkel)
                    : 0;

                _ = new PointNumberUDP(basePoint, p.Punktnummer ?? string.Empty, ta);
            }
            catch (Exception ex)
            {
                Event.Log(Event.Type.Error, "OKSTRA IMPORT", $"Error during Import Point {groupName}: {ex.Message}\n");
            }
        }

        SaveToMappingDatabase(exPoint, groupName, importModel);
    }

    private static CogoPoint CreateBasePoint(ImportModel importModel, Autodesk.AutoCAD.Geometry.Point3d position, ImportObject exPoint, string groupName)
    {
        var id = importModel.civilDocument.CogoPoints.Add(position, false);
        var basePoint = (CogoPoint)id.GetObject(OpenMode.ForWrite);
        basePoint.StyleId = exPoint.Style1;
        basePoint.LabelStyleId = exPoint.Style2;
        // The raw description carries the group name, which the point group query matches.
        basePoint.RawDescription = groupName;
        basePoint.DescriptionFormat = exPoint.OkstraType1;
        basePoint.LayerId = exPoint.layerID;
        return basePoint;
    }

    private static void ImportTrees(ImportObject exPoint, string groupName, Transaction ta, ImportModel importModel)
    {
        var treeUDP = new TreeUDP();
        treeUDP.CreateTreeUDP(ta);

        foreach (var t in exPoint.LinkedTreeObjects)
        {
            var geo = t.Multigeometrie.Punktgeometrie;
            // Trees without point geometry are skipped silently.
            if (geo is null) continue;

            var basePoint = CreateBasePoint(importModel, GeometryConverter.ConvertPoint(geo), exPoint, groupName);
            treeUDP.AddUDP(ta, basePoint, t);
        }
    }

    private static void EnsurePointGroup(string groupName, ImportModel importModel)
    {
        var pgs = importModel.civilDocument.PointGroups;
        if (!pgs.Contains(groupName))
        {
            var groupId = pgs.Add(groupName);
            var group = (PointGroup)groupId.GetObject(OpenMode.ForWrite);
            // The query string must match exactly the RawDescription set in CreateBasePoint, or
            // the group stays empty.
            group.SetQuery(new CustomPointGroupQuery { QueryString = $"(RawDescription = '{groupName}')" });
        }
        else
        {
            var group = (PointGroup)importModel.civilDocument.PointGroups[groupName].GetObject(OpenMode.ForWrite);
            group.Update();
        }
    }

    private static void SaveToMappingDatabase(ImportObject exPoint, string groupName, ImportModel importModel)
    {
        // Saving is opt-in per import. The mapping records the names of both styles and the layer,
        // not their ids.
        if (!importModel.IsSaveMapping) return;

        var mapping = new MappingObject(
            exPoint.GetFachName(),
            groupName,
            exPoint.Style1.GetName(),
            exPoint.Style2.GetName(),
            exPoint.layerID.Object.Name);

        importModel.SelectedState.SaveSettingData(mapping, FachDataType.Point);
    }
}
