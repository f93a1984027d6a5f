/*
 * Builds the boundary curve ids for a hatch that fills the space between an upper edge and a lower
 * edge. FromUpperAndLowerCurve takes the edge curves directly. FromCornerPoints instead searches
 * every curve in the working database for paths that connect corner points 0 to 1 (lower edge) and
 * 2 to 3 (upper edge). The constructor orders each edge into a LineChain and adds two straight
 * lines to the database that join the chain ends. If either chain is closed, the larger-area chain
 * becomes the outer boundary and the other becomes the inner one. Otherwise both chains and the
 * two joining lines form a single boundary, and Dispose later removes the joining lines again.
 */
using AutoCAD.Extensions.DatabaseServices;
using EmbankmentHatches.Core;

using ADS = Autodesk.AutoCAD.Geometry;
using CDS = Autodesk.Civil.DatabaseServices;

namespace C3D.EmbankmentHatches;

public class HatchBoundary : IDisposable {
    /// <summary>
    /// Lines the constructor adds to the database to close the gap between the two chains. They
    /// exist even when a loop makes them unnecessary.
    /// </summary>
    private readonly ObjectId<ACDS.Line> _frontlineId;
    private readonly ObjectId<ACDS.Line> _backlineId;
    public ACDS.ObjectIdCollection BoundaryIds { get; }
    public LineChain UpperLine { get; set; }
    public LineChain LowerLine { get; set; }
    /// <summary>
    /// True when the lower chain runs opposite to the upper one, so its end sits next to the upper
    /// start.
    /// </summary>
    public bool ReverseLower { get; }
    /// <summary>
    /// Filled only when at least one chain is a closed loop; otherwise it stays empty.
    /// </summary>
    public ACDS.ObjectIdCollection InnerBoundaryIds { get; }

    public HatchBoundary(
        IEnumerable<ObjectId<ACDS.Curve>> upperCurveIds,
        IEnumerable<ObjectId<ACDS.Curve>> lowerCurveIds) {

        this.UpperLine = new LineChain(upperCurveIds);
        this.LowerLine = new LineChain(lowerCurveIds);

        //Abfrage 1
        if (
            this.UpperLine.StartPoint
            .DistanceTo(this.LowerLine.StartPoint)
            > this.UpperLine.StartPoint.DistanceTo(this.LowerLine.EndPoint)) {

            this.ReverseLower = true;

            this._frontlineId = new ACDS.Line(UpperLine.StartPoint, LowerLine.EndPoint).AddToDatabase();
            this._backlineId = new ACDS.Line(UpperLine.EndPoint, LowerLine.StartPoint).AddToDatabase();
        } else {
            this.ReverseLower = false;

            this._frontlineId = new ACDS.Line(UpperLine.StartPoint, LowerLine.StartPoint).AddToDatabase();
            this._backlineId = new ACDS.Line(UpperLine.EndPoint, LowerLine.EndPoint).AddToDatabase();
        }

        this.BoundaryIds = new ACDS.ObjectIdCollection();
        this.InnerBoundaryIds = new ACDS.ObjectIdCollection();


        if (this.UpperLine.IsLoop || this.LowerLine.IsLoop) {
            // The chain enclosing more area is taken as the outer boundary, and the other becomes
            // the hole.
            if (this.UpperLine.GetArea() > this.LowerLine.GetArea()) {
                foreach (ObjectId<ACDS.Curve> id in this.UpperLine) {
                    this.BoundaryIds.Add(id);
                }
                foreach (ObjectId<ACDS.Curve> id in this.LowerLine) {
                    this.InnerBoundaryIds.Add(id);
                }
            } else {
                foreach (ObjectId<ACDS.Curve> id in this.UpperLine) {
                    this.InnerBoundaryIds.Add(id);
                }
                foreach (ObjectId<ACDS.Curve> id in this.LowerLine) {
                    this.BoundaryIds.Add(id);
                }
            }
        } else {
            // For open chains, the two edges plus the front and back lines together close one
            // boundary.
            foreach (ObjectId<ACDS.Curve> id in this.UpperLine) {
                this.BoundaryIds.Add(id);
            }
            foreach (ObjectId<ACDS.Curve> id in this.LowerLine) {
                this.BoundaryIds.Add(id);
            }
            this.BoundaryIds.Add(_frontlineId);
            this.BoundaryIds.Add(_backlineId);
        }
    }
    public static HatchBoundary FromUpperAndLowerCurve(
        IEnumerable<ObjectId<ACDS.Curve>> upperCurveIds,
        IEnumerable<ObjectId<ACDS.Curve>> lowerCurveIds) {

        // The constructor reads curves and adds lines to the database, so it runs inside
        // TransactionHelper.Wrap.
        return TransactionHelper.Wrap(transaction => {
            return new HatchBoundary(upperCurveIds, lowerCurveIds);
        });
    }

    /// <summary>
    /// Needs at least four points. Indexing throws on a shorter list.
    /// </summary>
    public static HatchBoundary FromCornerPoints(List<ADS.Point3d> borderPoints) {

        return TransactionHelper.Wrap(transaction => {

            // This query is deferred, so every later filter over allCurves walks the database
            // again.
            IEnumerable<ACDS.Curve> allCurves
                = ACDS.HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<ACDS.Curve>()
                    .Select(curveId => curveId.GetObject(transaction));


            ADS.Point3d borderPointOne = borderPoints[0];
            ADS.Point3d borderPointTwo = borderPoints[1];
            // Curves touching the first lower corner start the search, each oriented to run away
            // from that corner.
            IEnumerable<ACDS.Curve> curvesOfFirstLine
                = StartsOrEndsAt(allCurves, borderPointOne);
            IEnumerable<ACDS.Curve> lowerCurves = HatchBoundary.Link(
                curvesOfFirstLine.Select(c => new LinkedCurve(c, borderPointOne)),
                allCurves.Except(curvesOfFirstLine),
                borderPointTwo);

            ADS.Point3d borderPointThree = borderPoints[2];
            ADS.Point3d borderPointFour = borderPoints[3];
            // The same variable is reused for the upper edge, whose search runs from point three
            // to point four.
            curvesOfFirstLine
                = StartsOrEndsAt(allCurves, borderPointThree);
            IEnumerable<ACDS.Curve> upperCurves = HatchBoundary.Link(
                curvesOfFirstLine.Select(c => new LinkedCurve(c, borderPointThree)),
                allCurves.Except(curvesOfFirstLine),
                borderPointFour);

            // Link returns null when the search runs out of curves before reaching the target
            // point.
            if (lowerCurves == null || upperCurves == null) {
                throw new InvalidOperationException("Keine Verbindung zwischen Start- und Endpunkt gefunden!");
            }

            return new HatchBoundary(
                upperCurves.Select(c => new ObjectId<ACDS.Curve>(c.ObjectId)),
                lowerCurves.Select(c => new ObjectId<ACDS.Curve>(c.ObjectId))
            );
        });
    }


    /// <summary>
    /// One step of a search path. It keeps the curve, the end the path leaves through, and the
    /// previous step.
    /// </summary>
    private class LinkedCurve {
        public LinkedCurve(ACDS.Curve curve, ADS.Point3d startPoint) {
            Curve = curve;
            if (Curve.StartPoint == startPoint) {
                EndPoint = curve.EndPoint;
            } else {
                EndPoint = curve.StartPoint;
            }
        }
        public LinkedCurve(ACDS.Curve curve, LinkedCurve previous) {
            Curve = curve;
            Previous = previous;
            // The curve's far end is whichever end does not meet the previous step's end point.
            if (Curve.StartPoint == Previous.EndPoint) {
                EndPoint = curve.EndPoint;
            } else {
                EndPoint = curve.StartPoint;
            }
        }

        public ACDS.Curve Curve { get; }
        public ADS.Point3d EndPoint { get; }
        public LinkedCurve? Previous { get; }
        /// <summary>
        /// Rebuilds the path by recursing back to the first step, so curves come out in order from
        /// the start point.
        /// </summary>
        public IEnumerable<ACDS.Curve> GetChain() {
            return this.Previous == null ?
                (new ACDS.Curve[0]).Append(Curve) : this.Previous.GetChain().Append(Curve);
        }
    }
    /// <summary>
    /// Breadth-first search: each call extends every current path by one touching curve. The first
    /// path whose end reaches the endpoint is returned, so no path with fewer curves reaches it.
    /// The pool of available curves shrinks at every level, so the recursion ends with null once no
    /// path can grow.
    /// </summary>
    private static IEnumerable<ACDS.Curve>? Link(
        IEnumerable<LinkedCurve> potentialLinks,
        IEnumerable<ACDS.Curve> availableCurves,
        ADS.Point3d endpoint) {

        if (potentialLinks.Count() < 1) {
            return null;
        }

        var potentialNextLinks = new List<LinkedCurve>();

        foreach (var link in potentialLinks) {
            // A path is checked before it is extended, so a starting curve that already ends at
            // the target is returned as a one-curve chain.
            if (link.EndPoint == endpoint) {
                return link.GetChain();
            }


            var newLinkedCurves = StartsOrEndsAt(availableCurves, link.EndPoint)
                .Select(curve => new LinkedCurve(curve, link));

            potentialNextLinks.AddRange(newLinkedCurves);
        }

        // Curves used at this level are removed, so later levels cannot reuse them.
        var newCurves = availableCurves.Except(potentialNextLinks.Select(c => c.Curve));

        return Link(potentialNextLinks, newCurves, endpoint);
    }

    /// <summary>
    /// A curve touches the point if either end equals it. Curves that throw when their ends are
    /// read count as not touching.
    /// </summary>
    private static IEnumerable<ACDS.Curve> StartsOrEndsAt(IEnumerable<ACDS.Curve> curves, ADS.Point3d point) {
        return curves.Where(curve => {
            try {
                ADS.Point3d startPoint = (curve).StartPoint;
                ADS.Point3d endPoint = (curve).EndPoint;
                return startPoint == point || endPoint == point;
            } catch (System.Exception) {
                return false;
            }
        });
    }

    public void DeleteFrontAndBacklines() {
        this._frontlineId.DeleteObject();
        this._backlineId.DeleteObject();
    }

    /// <summary>
    /// Removes the front and back lines from the drawing unless the hatch already did: they only close the boundary.
    /// </summary>
    public void Dispose() {
        // Only the front line's erased flag is checked, because both lines are deleted together.
        if (!this._frontlineId.TheId.IsErased) {
            this.DeleteFrontAndBacklines();
        }
    }
}
