/*
 * Turns a list of curve ids into OKSTRA geometry. GetGeometryInfos opens each curve and lets
 * LinesInfo build a line description from it. It then collects the segments that this description
 * produces within the caller's transaction. The constructor does nothing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AutoCAD.Extensions.DatabaseServices;
using CommunityToolkit.Mvvm.ComponentModel;
using OKSTRA.Model.Export;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    public partial class EmbankmentHelper
    {
        public const string ExtensionName = "EmbankmentHatches";

        /// <summary>
        /// Calculate Okstra Geometry from a List of curves
        /// </summary>
        /// <param name="CurveIds"></param>
        /// <param name="ta"></param>
        /// <returns>Eine Liste von Geometrie</returns>
        private static List<GeometryInfo> GetGeometryInfos(List<ObjectId<Curve>> CurveIds, Transaction ta)
        {
            List<GeometryInfo> geometryInfos = new List<GeometryInfo>();
            foreach (ObjectId<Curve> id in CurveIds)
            {
                ObjectId c = (ObjectId)id;
                // Invalid ids, null results and any exception while reading a curve only skip that
                // curve, so the result keeps input order but can be shorter than CurveIds, or
                // empty.
                try
                {
                    if (!c.IsValid) continue;
                    var Linfo = LinesInfo.GetLineInfo(c.GetObject(OpenMode.ForRead));
                    var GInfo = Linfo.GetSegments(ta);
                    if (!(GInfo is null)) geometryInfos.Add(GInfo);

                }
                catch
                {
                    continue;
                }
            }
            return geometryInfos;
        }
        public EmbankmentHelper()
        {
        }

    }
}
