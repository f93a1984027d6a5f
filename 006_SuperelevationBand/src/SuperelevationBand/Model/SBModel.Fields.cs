/*
 * Declares the superelevation model's backing fields. They hold a typed main-alignment id, six
 * further object ids, and three maps.
 */
using System.Collections.Generic;

using AutoCAD.Extensions.DatabaseServices;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace SuperelevationBand.Model
{
    public partial class SBModel
    {
        private ObjectId<Alignment> _MainAlignment;
        private ObjectId _lane0Left;
        private ObjectId _lane0Right;
        private ObjectId _leftInsideLane;
        private ObjectId _leftOutsideLane;
        private ObjectId _rightInsideLane;
        private ObjectId _rightOutsideLane;
        /// <summary>
        /// Each map has the shape that CivilHelper.GetOffsetAlignments returns: an offset
        /// alignment's id mapped to its name.
        /// </summary>
        private Dictionary<ObjectId, string> _offsetAlignments;
        private Dictionary<ObjectId, string> _offsetAlignmentsIn;
        private Dictionary<ObjectId, string> _offsetAlignmentsOut;
    }
}
