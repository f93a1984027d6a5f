// Stand-in for the Civil 3D .NET API (Autodesk.Civil.DatabaseServices): alignments and layout profiles created from ids or names.
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;

namespace Autodesk.Civil.DatabaseServices
{
    public partial class Alignment
    {
        public static ObjectId Create(CivilDocument document, string alignmentName, ObjectId siteId, ObjectId layerId, ObjectId styleId, ObjectId labelSetId)
        {
            var id = Create(document, alignmentName, "", "", "", "");
            var alignment = (Alignment)id.GetObject(OpenMode.ForWrite);
            if (!layerId.IsNull) alignment.LayerId = layerId;
            alignment.StyleId = styleId;
            return id;
        }

        public string StyleName => StyleId.IsNull ? "" : ((Styles.StyleBase)StyleId.GetObject(OpenMode.ForRead)).Name;

        /// <summary>An offset alignment along the alignment of that name, styled by the style of that name.</summary>
        public static ObjectId CreateOffsetAlignment(Database db, string offsetAlignmentName, string parentAlignmentName, double offset, string styleName)
        {
            var parent = CivilDb.All<Alignment>(db).First(a => a.Name == parentAlignmentName);
            var styles = CivilDocument.GetCivilDocument(db).Styles.AlignmentStyles;
            return CreateOffsetAlignment(offsetAlignmentName, parent.ObjectId, offset, styles.Contains(styleName) ? styles[styleName] : ObjectId.Null);
        }
    }

    public partial class Profile
    {
        public static ObjectId CreateByLayout(string profileName, ObjectId alignmentId, ObjectId layerId, ObjectId styleId, ObjectId labelSetId)
        {
            var alignment = (Alignment)alignmentId.GetObject(OpenMode.ForRead);
            var profile = new Profile { _alignment = alignmentId };
            profile.SetDatabaseDefaults(alignment.Database);
            profile.Name = profileName;
            if (!layerId.IsNull) profile.LayerId = layerId;
            profile.StyleId = styleId;
            return CivilDb.AppendToModelSpace(alignment.Database, profile);
        }

        public static ObjectId CreateByLayout(string profileName, CivilDocument document, string alignmentName, string layerName, string styleName, string labelSetName)
        {
            var alignment = CivilDb.All<Alignment>(document.Database).First(a => a.Name == alignmentName);
            var styles = document.Styles.ProfileStyles;
            var id = CreateByLayout(profileName, alignment.ObjectId, ObjectId.Null, styles.Contains(styleName) ? styles[styleName] : ObjectId.Null, ObjectId.Null);
            if (!string.IsNullOrEmpty(layerName)) ((Profile)id.GetObject(OpenMode.ForWrite)).Layer = layerName;
            return id;
        }

        /// <summary>A tangent between the two points (station, elevation): its ends become PVIs.</summary>
        internal void AddTangent(Point2d start, Point2d end)
        {
            AssertWriteEnabled();
            foreach (var p in new[] { start, end })
            {
                _pVIs.RemoveAll(v => System.Math.Abs(v.Station - p.X) < 1e-6);
                _pVIs.Add(new ProfilePVI { Station = p.X, Elevation = p.Y });
            }
        }
    }
}
