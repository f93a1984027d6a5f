/*
 * Holds the Setting's corridor, alignment, profile, cut layer and fill layer as typed object ids,
 * one field each, with no logic here.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace RoadSegmentation
{
    public partial class Setting
    {
        private ObjectId<Corridor> _corridorId;
        private ObjectId<Alignment> _alignmentId;
        private ObjectId<Profile> _profileID;
        private ObjectId<LayerTableRecord> _cutLayerId;
        private ObjectId<LayerTableRecord> _fillLayerId;
    }
}
