/*
 * Represents an anchor point of a block, taken from circles inside the block whose layer names
 * contain a ReferencePointType name. The block constructor explodes the block, gathers every such
 * point into AllReferencePoints and then picks its own Location for the requested type.
 * GetBottomMiddleWCS and GetLocationFor3DBlock look up points in AllReferencePoints. Only the
 * block constructor fills that list; the other two constructors leave it null, so those lookups
 * need an instance built from a block.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using ConstructionSite.Model;
using ConstructionSite.Views.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Animation;

namespace ConstructionSite.BlocksHelpers
{

    public class ReferencePoint
    {
        public ReferencePointType referencePointType { get; set; }
        public Point3d Location { get; set; }

        public List<ReferencePoint> AllReferencePoints { get; set; }

        public ReferencePoint()
        {

        }

        public ReferencePoint(ReferencePointType referencepointtype, Point3d location)
        {
            this.referencePointType = referencepointtype;
            this.Location = location;
        }
        public ReferencePoint(BlockReference block, ReferencePointType referencepointtype)
        {
            // The list is built before this point's own location, and each call explodes the block
            // again.
            this.AllReferencePoints = GetAllReferencePoints(block);
            SetLocationForNormalBlock(block, referencepointtype);
        }
        public Point3d GetLocationinWCS()
        {
            return Location;
        }

        public Point3d GetBottomMiddleWCS()
        {
            // An empty list falls back to Location. GetAllReferencePoints never returns an empty
            // list, so this case arises only when the list has been replaced.
            if (AllReferencePoints.Count == 0)
            {
                return Location;
            }
            // If there are several BottomMiddle entries, the first one in explode order wins.
            return AllReferencePoints.FirstOrDefault(r => r.referencePointType == ReferencePointType.BottomMiddle)?.Location ?? Location;
        }

        /// <summary>
        /// Maps each type to the middle point of its own row. For example, TopLeft, TopMiddle and
        /// TopRight all resolve to TopMiddle. A type outside the nine leaves s at its default, the
        /// origin (0,0,0).
        /// </summary>
        public Point3d GetLocationFor3DBlock()
        {
            var s = new Point3d();
            if (this.referencePointType == ReferencePointType.TopLeft || this.referencePointType == ReferencePointType.TopMiddle || this.referencePointType == ReferencePointType.TopRight)
            {
                // Falls back to Location if the list lacks this row's middle point, because
                // FirstOrDefault then returns null.
                s = AllReferencePoints.FirstOrDefault(r => r.referencePointType == ReferencePointType.TopMiddle)?.Location ?? Location;
            }
            else if (this.referencePointType == ReferencePointType.MiddleLeft || this.referencePointType == ReferencePointType.MiddleMiddle  || this.referencePointType == ReferencePointType.MiddleRight)
            {
                // Middle row: falls back to Location when no MiddleMiddle point is listed.
                s = AllReferencePoints.FirstOrDefault(r => r.referencePointType == ReferencePointType.MiddleMiddle)?.Location ?? Location;
            }
            else if (this.referencePointType == ReferencePointType.BottomLeft || this.referencePointType == ReferencePointType.BottomMiddle || this.referencePointType == ReferencePointType.BottomRight)
            {
                // Bottom row: falls back to Location when no BottomMiddle point is listed.
                s = AllReferencePoints.FirstOrDefault(r => r.referencePointType == ReferencePointType.BottomMiddle)?.Location ?? Location;
            }

            return s;
        }

        /// <summary>
        /// Sets the specified reference point in WCS.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="referencepointtype">The referencepointtype.</param>
        public void SetLocationForNormalBlock(BlockReference block, ReferencePointType referencepointtype)
        {
            // The requested type is stored first and may be replaced by the fallback below.
            this.referencePointType = referencepointtype;

            DBObjectCollection dBObjects = new DBObjectCollection();
            // Exploded copies carry the block's transform, so circle centres come out as world
            // points.
            block.Explode(dBObjects);

            bool SetBlockPos = false;
            foreach (var dBObject in dBObjects)
            {
                // The layer name only has to contain the type's name, and the first matching
                // circle in explode order is used.
                if (dBObject is Circle circle && circle.Layer.Contains(referencepointtype.ToString()))
                {
                    Location = circle.Center;
                    SetBlockPos = true;
                    break;
                }
            }

            // When no circle matches, the insertion point is used and the type becomes
            // BottomMiddle whatever was requested. For example, asking for TopLeft on a block
            // without such circles gives Location = block.Position and type BottomMiddle.
            if (!SetBlockPos)
            {
                this.Location = block.Position;
                this.referencePointType = ReferencePointType.BottomMiddle;
            }
        }

        /// <summary>
        /// Each circle is tested against the types in order from TopLeft to BottomRight, and the
        /// first name its layer contains decides its type. Circles on other layers are skipped, and
        /// several circles of the same type are all kept.
        /// </summary>
        private List<ReferencePoint> GetAllReferencePoints(BlockReference block)
        {
            var ReferencePoints = new List<ReferencePoint>();
            DBObjectCollection dBObjects = new DBObjectCollection();
            block.Explode(dBObjects);
            foreach (var dBObject in dBObjects)
            {
                if (dBObject is Circle circle)
                {
                    if (circle.Layer.Contains(ReferencePointType.TopLeft.ToString()))
                    {
                        ReferencePoints.Add(new ReferencePoint(ReferencePointType.TopLeft, circle.Center));
                    }
                    else if (circle.Layer.Contains(ReferencePointType.TopMiddle.ToString()))
                    {
                        ReferencePoints.Add(new ReferencePoint(ReferencePointType.TopMiddle, circle.Center));
                    }
                    else if (circle.Layer.Contains(ReferencePointType.TopRight.ToString()))
                    {
                        ReferencePoints.Add(new ReferencePoint(ReferencePointType.TopRight, circle.Center));
                    }
                    else if (circle.Layer.Contains(ReferencePointType.MiddleLeft.ToString()))
                    {
                        ReferencePoints.Add(new ReferencePoint(ReferencePointType.MiddleLeft, circle.Center));
                    }
                    else if (circle.Layer.Contains(ReferencePointType.MiddleMiddle.ToString()))
                    {
                        ReferencePoints.Add(new ReferencePoint(ReferencePointType.MiddleMiddle, circle.Center));
                    }
                    else if (circle.Layer.Contains(ReferencePointType.MiddleRight.ToString()))
                    {
                        ReferencePoints.Add(new ReferencePoint(ReferencePointType.MiddleRight, circle.Center));
                    }
                    else if (circle.Layer.Contains(ReferencePointType.BottomLeft.ToString()))
                    {
                        ReferencePoints.Add(new ReferencePoint(ReferencePointType.BottomLeft, circle.Center));
                    }
                    else if (circle.Layer.Contains(ReferencePointType.BottomMiddle.ToString()))
                    {
                        ReferencePoints.Add(new ReferencePoint(ReferencePointType.BottomMiddle, circle.Center));
                    }
                    else if (circle.Layer.Contains(ReferencePointType.BottomRight.ToString()))
                    {
                        ReferencePoints.Add(new ReferencePoint(ReferencePointType.BottomRight, circle.Center));
                    }
                }
            }

            // Guarantees at least one entry: the block's insertion point as BottomMiddle.
            if (ReferencePoints.Count == 0)
            {
                ReferencePoints.Add(new ReferencePoint(ReferencePointType.BottomMiddle, block.Position));
            }

            return ReferencePoints;
        }
    }
}
