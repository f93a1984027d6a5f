/*
 * Holds the points of one finding and draws them as transient graphics: an alignment stretch as a
 * polyline through sampled points, a min/max pair as a closed frame, or a min/max/PVI triple as
 * two lines meeting at the PVI. PerformHighlight builds fresh entities through Graphics and shows
 * them through the one TransientGraphics instance, which PerformUnHighlight clears.
 */
using AutoCAD.Extensions.GraphicsSystem;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Autodesk.Civil.DatabaseServices;

namespace RuleCheck.Model
{
    /// <summary>
    /// Marks a finding on screen with transient graphics: the stretch of the alignment, a frame around a station's
    /// point, or a curve's extents with lines to its PVI.
    /// </summary>
    public class HighlightData
    {
        /// <summary>
        /// Order matters: Graphics reads index 0 as the minimum, 1 as the maximum and 2 as the PVI,
        /// and for an alignment treats the whole list as a path.
        /// </summary>
        private readonly List<Point3d> _points;
        private readonly HighlightCategory _category;
        private readonly TransientGraphics _graphics = new TransientGraphics();

        public HighlightData(Alignment alignment, double startStation, double endStation, HighlightCategory category)
        {
            _points = PointsAlong(alignment, startStation, endStation).ToList();
            _category = category;
        }

        public HighlightData(Point3d minPoint, Point3d maxPoint, HighlightCategory category)
        {
            _points = new List<Point3d> { minPoint, maxPoint };
            _category = category;
        }

        public HighlightData(Point3d minPoint, Point3d maxPoint, Point3d pviPoint, HighlightCategory category)
        {
            _points = new List<Point3d> { minPoint, maxPoint, pviPoint };
            _category = category;
        }

        public void PerformHighlight(IntegerCollection viewports)
        {
            // Clears first, so calling it again replaces the drawn entities instead of adding a
            // second set.
            PerformUnHighlight(viewports);
            foreach (var entity in Graphics())
            {
                // Every entity gets colour index 1, red in the standard AutoCAD palette, whatever
                // its category.
                entity.ColorIndex = 1;
                _graphics.Show(entity, viewports);
            }
        }

        public void PerformUnHighlight(IntegerCollection viewports)
        {
            _graphics.Clear(viewports);
        }

        /// <summary>
        /// An iterator: new entities are created each time it is enumerated, one polyline for an
        /// alignment or a frame, two lines for an arc.
        /// </summary>
        private IEnumerable<Entity> Graphics()
        {
            switch (_category)
            {
                case HighlightCategory.Alignment:
                    var path = new Polyline();
                    for (int i = 0; i < _points.Count; i++)
                        path.AddVertexAt(i, new Point2d(_points[i].X, _points[i].Y), 0, 0, 0);
                    yield return path;
                    break;
                case HighlightCategory.Arc:
                    yield return new Line(_points[0], _points[2]);
                    yield return new Line(_points[1], _points[2]);
                    break;
                default:
                    // a point-sized finding gets a frame of one unit around it
                    double margin = _points[0] == _points[1] ? 1 : 0;
                    var frame = new Polyline();
                    frame.AddVertexAt(0, new Point2d(_points[0].X - margin, _points[0].Y - margin), 0, 0, 0);
                    // Corners run min-min, max-min, max-max, min-max, so the frame is the bounding
                    // rectangle grown by the margin on every side.
                    frame.AddVertexAt(1, new Point2d(_points[1].X + margin, _points[0].Y - margin), 0, 0, 0);
                    frame.AddVertexAt(2, new Point2d(_points[1].X + margin, _points[1].Y + margin), 0, 0, 0);
                    frame.AddVertexAt(3, new Point2d(_points[0].X - margin, _points[1].Y + margin), 0, 0, 0);
                    frame.Closed = true;
                    yield return frame;
                    break;
            }
        }

        /// <summary>Points of the alignment from one station to the other, one per metre at most 100 and at least the two ends.</summary>
        internal static IEnumerable<Point3d> PointsAlong(Alignment alignment, double startStation, double endStation)
        {
            // Clamps the step count to 1..100 from the length rounded up: 12.2 gives 13 steps and
            // 14 points, 250.3 gives 100 steps of 2.503, and equal stations give one step whose
            // two points coincide, which Graphics then frames with a margin.
            int steps = Math.Max(1, Math.Min(100, (int)Math.Ceiling(endStation - startStation)));
            for (int i = 0; i <= steps; i++)
            {
                double x = 0, y = 0;
                alignment.PointLocation(startStation + (endStation - startStation) * i / steps, 0, ref x, ref y);
                yield return new Point3d(x, y, 0);
            }
        }
    }
}
