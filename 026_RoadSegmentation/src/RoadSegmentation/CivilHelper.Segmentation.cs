/*
 * Helpers that look up sample line groups and sample lines of an alignment. The sample lines come
 * back in station order for cutting corridor solids. Both lookups read inside a read transaction
 * and build their results before it closes. A null alignment, or an empty group name, gives an
 * empty result instead of an error. There are also a layer-name selection and short name and id
 * wrappers that call other CivilHelper members.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using RoadSegmentation.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RoadSegmentation
{
    public static partial class CivilHelper
    {
        /// <summary>
        /// The sample line groups of the alignment by name; none for a null alignment.
        /// </summary>
        public static Dictionary<string, ObjectId> GetSampleLineGroupNamesIDs(ObjectId<Alignment> alignmentId)
        {
            // A null alignment id cannot be opened, so it returns an empty map.
            if (alignmentId.IsNull)
            {
                return new Dictionary<string, ObjectId>();
            }

            using (var ta = DatabaseHelper.TransactionManager.StartReadTransaction())
            {
                // ToDictionary runs while the transaction is still open, which it needs in order
                // to read each group's name. Two groups with the same name make it throw
                // ArgumentException.
                return alignmentId.GetObject(OpenMode.ForRead).GetSampleLineGroupIds().Cast<ObjectId>()
                    .ToDictionary(id => ((SampleLineGroup)ta.GetObject(id, OpenMode.ForRead)).Name);
            }
        }

        /// <summary>
        /// The sample lines of the named group of the alignment, by ascending station; none when the
        /// alignment or the group name is not set.
        /// </summary>
        public static IEnumerable<ObjectId<SampleLine>> GetSortedSampleLinesID(ObjectId<Alignment> alignmentId, string groupName)
        {
            if (alignmentId.IsNull || string.IsNullOrEmpty(groupName))
            {
                return Enumerable.Empty<ObjectId<SampleLine>>();
            }

            using (var ta = DatabaseHelper.TransactionManager.StartReadTransaction())
            {
                // The group's id comes from GetSampleLineGroupID, looked up by name on the same
                // alignment.
                var group = (SampleLineGroup)ta.GetObject(GetSampleLineGroupID(alignmentId, groupName), OpenMode.ForRead);
                // ToList forces the ordering and the conversion before the transaction is
                // disposed. Each sample line is opened once while sorting. For example, stations
                // 40, 0 and 20 come back as 0, 20, 40.
                return group.GetSampleLineIds().Cast<ObjectId>()
                    .OrderBy(id => ((SampleLine)ta.GetObject(id, OpenMode.ForRead)).Station)
                    .Select(id => new ObjectId<SampleLine>(id))
                    .ToList();
            }
        }

        public static ObjectId<Solid3d> GetObjectID(CorridorSolid corridorSolid) => corridorSolid.ObjectId;

        /// <summary>
        /// Selects every object on the named layer.
        /// </summary>
        public static PromptSelectionResult FilterOnLayerName(string layerName)
        {
            // The filter matches on the layer-name DXF code, and the selection runs over the whole
            // drawing with no user prompt.
            var filter = new SelectionFilter(new[] { new TypedValue((int)DxfCode.LayerName, layerName) });
            return Application.DocumentManager.MdiActiveDocument.Editor.SelectAll(filter);
        }

        /// <summary>
        /// The GetName overloads and GetAlignementIdByName only pass the call on to the matching
        /// CivilHelper lookup.
        /// </summary>
        public static String GetName(this ObjectId<Profile> profileId) => GetProfileName(profileId);

        public static String GetName(this ObjectId<Alignment> alignmentId) => GetAlinementName(alignmentId);

        public static String GetName(this ObjectId<Corridor> corridorId) => GetCorridorName(corridorId);

        public static ObjectId<Alignment> GetAlignementIdByName(String name) => GetAlignmentIdByName(name);
    }
}
