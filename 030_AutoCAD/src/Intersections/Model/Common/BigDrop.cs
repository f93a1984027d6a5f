/*
 * Checks whether a big drop can be built by making a trial drop with the stored settings and then
 * erasing it.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using Intersections.Model.Settings;
using Intersections.Model.Properties;
using Intersections.Model.ExtendedData;
using System.Windows;

namespace Intersections.Model.Common
{
    public partial class BigDrop
    {
        public double FilletRadius { get; set; }
        public double DropOffset { get; set; }

        private IntersectionSettings _Settings { get; set; }
        public BigDrop(IntersectionSettings DropSettings)
        {
            // Default sizes: fillet radius 0.75 and drop offset 2.5; callers can overwrite both
            // after construction.
            FilletRadius = 0.75;
            DropOffset = 2.5;
            _Settings = DropSettings;
        }
        public bool IsPossibleToCreateBigDrop()
        {
            try
            {
                // Trial build, with true as the first argument and no source object; a null result
                // or a null first id counts as failure.
                var EntitesID = CreateDrop(true, ObjectId.Null);
                if (EntitesID == null || EntitesID.Item1.IsNull)
                {
                    return false;
                }
                // Both created entities are erased, so the trial geometry is not kept.
                CivilHelper.EraseEntites(new List<ObjectId> { EntitesID.Item1, EntitesID.Item2 });
                return true;
            }
            catch { return false; }
        }
    }
}
