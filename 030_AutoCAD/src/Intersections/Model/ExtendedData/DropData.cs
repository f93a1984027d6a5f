/*
 * Keeps an island's kind and the settings it was built from under an "Intersections" entry of its
 * extension dictionary, as ordered lists of ids, numbers and flags. Save writes them and Kind
 * tells whether an object carries them. Load reads them back by position, so the order in Save and
 * Load must match.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Intersections.Model.Properties;
using Intersections.Model.Settings;

namespace Intersections.Model.ExtendedData
{
    /// <summary>
    /// The settings an island was built from, kept in its extension dictionary, so it can be edited, redrawn when its
    /// intersection changes, and found again. A big drop and its triangle both name the pair.
    /// </summary>
    public static class DropData
    {
        public const string Application = "Intersections";
        public const string SmallDrop = "SmallDrop", BigDrop = "BigDrop", Triangle = "Triangle";

        /// <summary>
        /// Both islands of a pair store the drop and the triangle id, so either one leads to the
        /// other. A small drop stores ObjectId.Null as its triangle.
        /// </summary>
        public static void Save(ObjectId island, string kind, IntersectionSettings s, ObjectId drop, ObjectId triangle)
        {
            island.Database.Wrap(ta =>
            {
                using var d = ExtensionDictionary.Get(island, Application, OpenMode.ForWrite);
                d.Set("Kind", kind);
                // These ten ids map to ids[0]–ids[9] in Load; adding or moving one means changing
                // both places.
                d.SetObjectId("Ids", false, s.IntersectionID, s.CurbAlignmentID, s.MainAlignment, s.SecondaryAlignment, s.LeftOffsetAlignment,
                    s.RightOffsetAlignment, s.layerID, s.SurfaceID, drop, triangle);
                d.Set("Values", s.LaneWidth, s.R1Small, s.R2Small, s.DropWidth, s.R1Big, s.R2Big, s.RightOffset, s.TriangleLength);
                d.Set("Flags", s.IsRightOffset, s.IsWithoutEdge, s.IsAddTriangle, s.IsDynamicLink);
            });
        }

        /// <summary>The kind of island, or null for an object that is none.</summary>
        public static string Kind(Transaction ta, ObjectId id)
        {
            var obj = ta.GetObject(id, OpenMode.ForRead);
            // Objects without an extension dictionary, or without this entry, return null before
            // the entry is opened.
            if (obj.ExtensionDictionary.IsNull) return null;
            var dictionary = (DBDictionary)ta.GetObject(obj.ExtensionDictionary, OpenMode.ForRead);
            if (!dictionary.Contains(Application)) return null;
            using var d = ExtensionDictionary.Get(id, Application, OpenMode.ForRead);
            return d.Get<string>("Kind");
        }

        /// <summary>Settings to rebuild the island (OldDropID / OldTriangleID name the pair), or null.</summary>
        public static IntersectionSettings Load(ObjectId island)
        {
            return island.Database.Wrap(ta =>
            {
                string kind = Kind(ta, island);
                if (kind == null) return null;
                using var d = ExtensionDictionary.Get(island, Application, OpenMode.ForRead);
                var ids = d.GetMany<ObjectId>("Ids");
                var values = d.GetMany<double>("Values");
                // Flags are read as plain objects and turned into bools with Convert.ToBoolean.
                var flags = d.GetMany<object>("Flags").Select(System.Convert.ToBoolean).ToArray();
                // Every kind but SmallDrop, Triangle included, loads as a big drop. Widening is
                // off and the stored pair becomes OldDropID and OldTriangleID, so a rebuild
                // replaces the pair in place.
                return new IntersectionSettings
                {
                    IntersectionID = ids[0], CurbAlignmentID = ids[1], MainAlignment = ids[2], SecondaryAlignment = ids[3],
                    LeftOffsetAlignment = ids[4], RightOffsetAlignment = ids[5], layerID = ids[6], SurfaceID = ids[7],
                    OldDropID = ids[8], OldTriangleID = ids[9],
                    LaneWidth = values[0], R1Small = values[1], R2Small = values[2], DropWidth = values[3],
                    R1Big = values[4], R2Big = values[5], RightOffset = values[6], TriangleLength = values[7],
                    IsRightOffset = flags[0], IsWithoutEdge = flags[1], IsAddTriangle = flags[2], IsDynamicLink = flags[3],
                    IsAddWidening = false, IsAddSmallDrop = kind == SmallDrop, IsAddBigDrop = kind != SmallDrop,
                    OkButton = Resources.Update,
                };
            });
        }
    }
}
