using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace SuperelevationBand.Helpers
{
    public partial class LabelInfoCollector
    {
        /// <summary>
        /// Explodes the profile view and keeps each text standing in one of the band's label boxes (faces in the
        /// road type's border colour) as a label of the side shown: left on the first pass, right on the second.
        /// </summary>
        private void ExplodeAndExtractInfo(ObjectId pvId, bool first)
        {
            Side side = first ? Side.left : Side.right;
            RoadBase road = RoadBase.GetRoadInfo(RType, pvId);
            using (Transaction ta = pvId.Database.TransactionManager.StartTransaction())
            {
                var pv = (ProfileView)ta.GetObject(pvId, OpenMode.ForRead);
                var parts = new DBObjectCollection();
                pv.Explode(parts);
                List<Polyline> boxes = parts.OfType<Face>().Where(f => f.Color.Equals(road.BandBorderColor()))
                    .Select(f => CivilHelper.ConvertFaceToPolyline(f, ta)).ToList();
                foreach (DBText text in parts.OfType<DBText>())
                {
                    if (boxes.Any(b => b.IsPointInside(text.Position)))
                        Lables.Add(new LabelInfo(side, text.Position, text.TextString, text.Position, pv, ta, RType, Model));
                }
                foreach (DBObject part in parts)
                    part.Dispose();
                ta.Commit();
            }
        }
    }
}
