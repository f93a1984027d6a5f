/*
 * Finds the grid groups that already exist in the drawing and works on them: reading them back,
 * selecting them and erasing them. GetAllGrids scans the drawing's group dictionary and keeps the
 * groups whose names start with one of the Labeling group names. Empty groups, and groups whose
 * stored settings have no viewport id, are erased during the scan. The remaining groups are
 * bundled by GridID into Grid objects, so the symbol, scale and edge groups of one grid can be
 * selected or erased together. GetStartInfo separately suggests a start point from the viewport's
 * twisted middle lines.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GridLinking = ViewPortLabeling.Linking.ExtensionDictionaryHelper;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Geometry;


namespace ViewPortLabeling.Helpers
{
    public class LabelingHelper
    {
        /// <summary>
        /// Offsets the twisted middle lines across the viewport without trimming, the horizontal
        /// one by the Y spacing and the vertical one by the X spacing. It then intersects the last
        /// line of each list, extending both, to get a start point.
        /// </summary>
        public static Point3d GetStartInfo(double griddistanceX, double griddistanceY, ViewPortGeometry viewPortGeometry)
        {
            List<Line> allHlines = CivilHelper.OffsetLinesWithoutTrim(viewPortGeometry.MiddleHLineTwisted, griddistanceY, viewPortGeometry.Boundary, false);
            List<Line> allVlines = CivilHelper.OffsetLinesWithoutTrim(viewPortGeometry.MiddleVLineTwisted, griddistanceX, viewPortGeometry.Boundary, true);
            if (allHlines.Count == 0 || allVlines.Count == 0)
            {
                MessageBox.Show("Unable to calculate the Start Point, Please change the values of Distance in X and Y", "No Offset Found", MessageBoxButton.OK, MessageBoxImage.Error);
                // Falls back to the viewport's bottom-left corner in paper space after the error
                // box, so callers always get a point back.
                return viewPortGeometry.ButtomLeftInPS.To3d();
            }
            Point3d intersectPoint = CivilHelper.GetIntersectionPoint(allHlines.Last(), allVlines.Last(), Intersect.ExtendBoth);
            return intersectPoint;
        }
        /// <summary>
        /// Members that are already erased are skipped, because opening them for write would fail.
        /// The group must already be open for write for its own Erase to succeed.
        /// </summary>
        public static void EraseGroup(Group Agroup, Transaction tr)
        {
            foreach (var subids in Agroup.GetAllEntityIds())
            {
                if (!subids.IsErased)
                {
                    DBObject sub = tr.GetObject(subids, OpenMode.ForWrite);
                    sub.Erase();
                }
            }
            Agroup.Erase();
        }
        /// <summary>
        /// A grid's groups share one GridID read from the settings stored with each group, so the
        /// first group creates the Grid and later ones are appended to it.
        /// </summary>
        private static List<Grid> GetAllGrids(Transaction tr)
        {
            Database db = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database;

            DBDictionary groupDictionary = (DBDictionary)tr.GetObject(db.GroupDictionaryId, OpenMode.ForWrite);

            List<Grid> Grids = new List<Grid>();
            foreach (DBDictionaryEntry entry in groupDictionary)
            {
                Group ExistingGroup = tr.GetObject(entry.Value, OpenMode.ForWrite) as Group;
                // The `as` cast leaves entries that are not groups as null, and they are skipped.
                if (ExistingGroup != null && IsGridGroup(ExistingGroup))
                {
                    if (ExistingGroup.NumEntities == 0)
                    {
                        EraseGroup(ExistingGroup, tr); //erase group if the entities are erased

                        continue;
                    }
                    Model.Settings gSettigs = GridLinking.GetSettings(entry.Value);
                    if (gSettigs.ViewPortID.IsNull)
                    {
                        EraseGroup(ExistingGroup, tr); //erase group if the there is no id of its viewport
                        continue;
                    }
                    if (!Grids.Any(gr => gr.gridSettings.GridID == gSettigs.GridID))
                    {
                        Grids.Add(new Grid(gSettigs, ExistingGroup));
                    }
                    else
                    {
                        var grid = Grids.First(gr => gr.gridSettings.GridID == gSettigs.GridID);
                        grid.AddGroup(ExistingGroup);
                    }

                }
            }
            return Grids;
        }
        public static bool IsGridGroup(Group Agroup)
        {
            // Matching is by name prefix, so any group whose name begins with one of these strings
            // counts as a grid group.
            if (Agroup.Name.StartsWith(Labeling.GridEdgesGroupName) || Agroup.Name.StartsWith(Labeling.GridScaleGroupName)
                || Agroup.Name.StartsWith(Labeling.GridSymbolGroupName))
            {
                return true;
            }
            return false;
        }
    }
    public class Grid
    {
        public Model.Settings gridSettings
        {
            get; set;
        }
        public List<Group> gridGroups
        {
            get; set;
        }
        public Grid(Model.Settings gSettings, Group group)
        {
            gridSettings = gSettings;
            gridGroups = new List<Group> { group };
        }
        public void AddGroup(Group group)
        {
            gridGroups.Add(group);
        }
        /// <summary>
        /// Collects the entity ids of every group of this grid and makes them the editor's implied
        /// (pickfirst) selection, replacing any previous one.
        /// </summary>
        public void SelectedAllGridGroups(Transaction ta)
        {
            Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            List<ObjectId> gridids = new List<ObjectId>();
            foreach (Group group in gridGroups)
            {
                List<ObjectId> groupids = group.GetAllEntityIds().ToList();
                if (groupids.Count > 0)
                {
                    gridids.AddRange(groupids);
                }  
            }
            ed.SetImpliedSelection(gridids.ToArray());
        }
        /// <summary>
        /// Each group, together with its members, is erased through the transaction passed in, so
        /// that transaction must be committed for the erase to take effect.
        /// </summary>
        public void EraseAllGroups(Transaction ta)
        {
            foreach(Group group in gridGroups) 
            {
                LabelingHelper.EraseGroup(group, ta);
            }
        }
    }
}
