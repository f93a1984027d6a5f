using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Alignment = Autodesk.Civil.DatabaseServices.Alignment;

namespace RoadMarkings
{
    public partial class Autocad_Functions
    {
        /// <summary>
        /// A temporary alignment through the feature line's PI points (straight between them), named after the feature line.
        /// </summary>
        public static ObjectId CreateAlignment2Featureline(Transaction tr, FeatureLine featureLine)
        {
            // The alignment is created without a site, on the feature line's layer, and named
            // after the feature line with a fixed suffix.
            ObjectId id = Alignment.Create(CivilApplication.ActiveDocument, featureLine.Name + "_$$$Temp", null, featureLine.Layer, "Standard", "Standard");
            var alignment = (Alignment)tr.GetObject(id, OpenMode.ForWrite);
            Point3dCollection points = featureLine.GetPoints(Autodesk.Civil.FeatureLinePointType.PIPoint);
            // Each pair of neighbouring PI points becomes one segment, so 4 points give 3 fixed
            // lines; fewer than two points leave the alignment empty.
            for (int i = 0; i + 1 < points.Count; i++)
            {
                // Any arcs on the feature line are replaced by straight lines between its PI
                // points.
                alignment.Entities.AddFixedLine(points[i], points[i + 1]);
            }
            return id;
        }
    }

    // Positioning on a feature line ("Elementkante"): the marking is placed along a temporary alignment made from it;
    // FeatureLineAlignment remembers it so DeleteAlignment2Featureline can erase it again.
    public partial class DialogData_RoadMarkings
    {
        public void GetAlignment2Featureline(Transaction tr, FeatureLine featureLine, Point3d point)
        {
            // The previous temporary alignment is erased first, so each dialog keeps only one.
            DeleteAlignment2Featureline();
            RoadMarkingsAlignment = Autocad_Functions.CreateAlignment2Featureline(tr, featureLine);
            // FeatureLineAlignment holds the same id, which is what DeleteAlignment2Featureline
            // erases later.
            FeatureLineAlignment = RoadMarkingsAlignment;
        }
    }

    public partial class DialogData_RoadCrossmark
    {
        public void GetAlignment2Featureline(Transaction tr, FeatureLine featureLine, Point3d point)
        {
            DeleteAlignment2Featureline();
            RoadMarkingsAlignment = Autocad_Functions.CreateAlignment2Featureline(tr, featureLine);
            FeatureLineAlignment = RoadMarkingsAlignment;
        }
    }

    public partial class DialogData_RoadPictogram
    {
        public void GetAlignment2Featureline(Transaction tr, FeatureLine featureLine, Point3d point)
        {
            DeleteAlignment2Featureline();
            // The pictogram dialog places along its secondary alignment instead of
            // RoadMarkingsAlignment.
            SecondaryAlignment = Autocad_Functions.CreateAlignment2Featureline(tr, featureLine);
            FeatureLineAlignment = SecondaryAlignment;
        }
    }
}

namespace RoadMarkings
{
    public partial class DialogData_RoadCrossmark
    {
        private AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment> _RoadMarkingsAlignment;
        private AutoCAD.Extensions.DatabaseServices.ObjectId<Alignment> _FeatureLineAlignment;
    }
}
