using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Intersections.Model.ExtendedData;
using Intersections.Model.Settings;
using Intersections.Settings;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;

namespace Intersections.Model.Common
{
    public partial class CivilHelper
    {
        /// <summary>
        /// The roads of the intersection: the centerlines through its location; the one that runs on past it is the
        /// main alignment, another the secondary one. The main road's offsets left and right of it are its edges.
        /// </summary>
        public static void ReadRoads(Transaction ta, IntersectionSettings settings)
        {
            var intersection = (Intersection)ta.GetObject(settings.IntersectionID, OpenMode.ForRead);
            var at = intersection.Location;
            var roads = new List<(Alignment Alignment, bool Through)>();
            foreach (ObjectId<Alignment> id in HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>())
            {
                var a = (Alignment)ta.GetObject(id, OpenMode.ForRead);
                if (a.AlignmentType != AlignmentType.Centerline) continue;
                double station = double.NaN, offset = double.NaN;
                try { a.StationOffset(at.X, at.Y, ref station, ref offset); } catch { continue; }
                if (System.Math.Abs(offset) < 0.01)
                    roads.Add((a, station - a.StartingStation > 0.01 && a.EndingStation - station > 0.01));
            }
            var main = roads.OrderByDescending(r => r.Through).Select(r => r.Alignment).FirstOrDefault();
            if (main == null) return;
            settings.MainAlignment = main.ObjectId;
            settings.SecondaryAlignment = roads.Select(r => r.Alignment).FirstOrDefault(a => a != main)?.ObjectId ?? ObjectId.Null;
            var offsets = main.GetChildOffsetAlignmentIds(false).Cast<ObjectId>().Select(id => (Alignment)ta.GetObject(id, OpenMode.ForRead)).ToList();
            settings.LeftOffsetAlignment = offsets.Where(o => o.OffsetAlignmentInfo.NominalOffset < 0).Select(o => o.ObjectId).FirstOrDefault();
            settings.RightOffsetAlignment = offsets.Where(o => o.OffsetAlignmentInfo.NominalOffset > 0).Select(o => o.ObjectId).FirstOrDefault();
        }

        /// <summary>
        /// Marks the intersection as changed after its offsets were widened, so what depends on it (the linked drops)
        /// follows when the command ends.
        /// </summary>
        public static void UpdateIntersection(ObjectId intersectionId)
        {
            AcadHelper.Database.Wrap(ta => ((Intersection)ta.GetObject(intersectionId, OpenMode.ForWrite)).RecordGraphicsModified(true));
        }

        /// <summary>
        /// Lets the user pick a drop or triangle; the settings it was built from, or null when nothing or something
        /// else was picked.
        /// </summary>
        public static IntersectionSettings PickDropOrTriangle()
        {
            var editor = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            var options = new PromptEntityOptions("\nTropfen- oder Dreiecksinsel wählen: ");
            options.SetRejectMessage("\nNur Elementkanten.");
            options.AddAllowedClass(typeof(FeatureLine), true);
            var result = editor.GetEntity(options);
            if (result.Status != PromptStatus.OK) return null;
            var settings = DropData.Load(result.ObjectId);
            if (settings == null) editor.WriteMessage("\nDie gewählte Elementkante ist keine Tropfen- oder Dreiecksinsel.");
            return settings;
        }

        /// <summary>Erases the objects that are still there; null ids are skipped.</summary>
        public static void EraseEntites(List<ObjectId> Entities)
        {
            AcadHelper.Database.Wrap(ta =>
            {
                foreach (ObjectId id in Entities.Where(id => !id.IsNull && !id.IsErased))
                    ta.GetObject(id, OpenMode.ForWrite).Erase();
            });
        }
    }
}
