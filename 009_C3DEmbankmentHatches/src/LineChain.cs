/*
 * Orders a set of curve ids into one connected chain and tracks its two free ends. The constructor
 * seeds the chain with the first id. AddSortedIds then attaches each remaining curve at whichever
 * free end it touches, repeating passes over the leftovers until all are placed or a pass places
 * none. Curves may point either way along the chain, so the walking methods work out each piece's
 * direction from the point where they enter it. The chain also offers total area, length, point
 * and direction at a distance, and the nearest intersection.
 */
using AutoCAD.Extensions.DatabaseServices;

using ADS = Autodesk.AutoCAD.Geometry;

using CDS = Autodesk.Civil.DatabaseServices;


namespace C3D.EmbankmentHatches;

public class LineChain : LinkedList<ObjectId<ACDS.Curve>> {
    /// <summary>
    /// Free ends of the chain, moved outward as pieces attach. For an empty chain they keep their
    /// default value.
    /// </summary>
    public ADS.Point3d StartPoint { get; private set; }
    public ADS.Point3d EndPoint { get; private set; }

    public bool IsLoop => this.StartPoint == this.EndPoint;

    public LineChain(IEnumerable<ObjectId<ACDS.Curve>> unsortedIds) {
        if (unsortedIds == null) {
            throw new ArgumentNullException(nameof(unsortedIds));
        }
        if (!unsortedIds.Any()) {
            return;
        }

        // The first curve fixes the chain's orientation: its start becomes StartPoint.
        var firstCurve = unsortedIds.FirstOrDefault();

        this.AddFirst(firstCurve);
        this.StartPoint = (firstCurve.Object).StartPoint;
        this.EndPoint = (firstCurve.Object).EndPoint;

        this.AddSortedIds(unsortedIds.Skip(1));
    }

    public void AddSortedIds(IEnumerable<ObjectId<ACDS.Curve>> idsToSort) {
        if (!idsToSort.Any()) {
            return;
        }

        var notAddableObjects = new HashSet<ObjectId<ACDS.Curve>>();

        // Example: with the chain running (0,0) to (5,0), a curve from (5,0) to (5,3) starts at
        // EndPoint, so it is appended and EndPoint becomes (5,3).
        foreach (var currentId in idsToSort) {
            ACDS.Curve currentObj = currentId.Object;
            // Start-point matches are tested first, so a curve touching both free ends attaches at
            // the front.
            if (currentObj.StartPoint == this.StartPoint) {
                this.AddFirst(currentId);
                this.StartPoint = currentObj.EndPoint;
            } else if (currentObj.StartPoint == this.EndPoint) {
                this.AddLast(currentId);
                this.EndPoint = currentObj.EndPoint;
            } else if (currentObj.EndPoint == this.StartPoint) {
                this.AddFirst(currentId);
                this.StartPoint = currentObj.StartPoint;
            } else if (currentObj.EndPoint == this.EndPoint) {
                this.AddLast(currentId);
                this.EndPoint = currentObj.StartPoint;
            } else {
                notAddableObjects.Add(currentId);
            }
        }

        // Another pass runs while the last pass placed something. For example, with A(0→1) first,
        // C(2→3) and B(1→2), the first pass places B and leaves C, and the second pass places C. A
        // pass that places nothing throws.
        if (notAddableObjects.Count() < idsToSort.Count()) {
            this.AddSortedIds(notAddableObjects);
        } else {
            throw new ArgumentException("Nicht verbundene Linien ausgewählt!");
        }
    }

    public double GetArea() {
        var area = 0.0;
        foreach (ObjectId<ACDS.Curve> curveId in this) {
            // The area is the sum of each piece's own Area value.
            area += curveId.Object.Area;
        }
        return area;
    }

    public double GetLength() {
        var l = 0.0;
        foreach (var curveId in this) {
            l += this.GetPartialLength(curveId);
        }
        return l;
    }

    /// <summary>
    /// Walks the pieces in chain order, so distance runs from StartPoint, and each piece is
    /// measured in chain direction. For example, with pieces of 10 and 5, a distance of 12
    /// gives 2 along the second piece.
    /// </summary>
    public (ADS.Point3d, ADS.Vector3d) GetPointAndDirectionAtDistance(double distance) {
        // d is the length already walked; current is the point where the walk enters the next
        // piece.
        var d = 0.0;
        var current = this.StartPoint;
        foreach (ObjectId<ACDS.Curve> piece in this) {
            // A reversed piece is measured from its own start. Example: a 5-long reversed piece
            // with 2 still to go gives along = 3.
            var reversed = piece.Object.StartPoint != current;
            var along = reversed ? this.GetPartialLength(piece) - (distance - d) : distance - d;
            if (this.GetPartialLength(piece) + d >= distance) {
                ADS.Point3d point = piece.Object.GetPointAtDist(along);
                ADS.Vector3d normal;
                try {
                    normal = piece.Object.GetFirstDerivative(point);
                } catch {
                    // If the point overload throws, the double overload is called with the same
                    // along value.
                    normal = piece.Object.GetFirstDerivative(along);
                }
                if (reversed) {
                    // Negated so that the direction follows the chain rather than the piece.
                    normal = normal.Negate();
                }
                return (point, normal);
            }
            d += this.GetPartialLength(piece);
            current = reversed ? piece.Object.StartPoint : piece.Object.EndPoint;
        }

        // Reached when distance exceeds the total chain length.
        throw new InvalidOperationException("Punkt liegt außerhalb der ausgewählten Kante!");
    }

    private double GetPartialLength(ObjectId<ACDS.Curve> piece) {
        var curve = piece.Object;
        // Arcs, lines and polylines use their own length, circles use their circumference, and
        // feature lines use their 2D length. The listed other types count as zero, and anything
        // else throws.
        return curve switch {
            ACDS.Arc arc => arc.Length,
            ACDS.Circle circle => circle.Circumference,
            ACDS.Ellipse => 0.0,
            ACDS.Leader => 0.0,
            ACDS.Line line => line.Length,
            ACDS.Polyline polyline => polyline.Length,
            ACDS.Polyline2d polyline2d => polyline2d.Length,
            ACDS.Polyline3d polyline3d => polyline3d.Length,
            CDS.FeatureLine featureLine => featureLine.Length2D,
            ACDS.Ray => 0.0,
            ACDS.Spline => 0.0,
            ACDS.Xline => 0.0,
            _ => throw new ArgumentOutOfRangeException($"Linientyp kann nicht erkannt werden: {piece.GetType().Name}")
        };
    }

    public ADS.Point3d? IntersectWith(ACDS.Curve other, ADS.Point3d referencePoint) {
        var intersectPointsCollection = new ADS.Point3dCollection();

        foreach (var curveId in this) {
            // ExtendArgument extends the other curve, so hits on its extension count too. Points
            // from all pieces collect in one collection.
            curveId.Object.IntersectWith((ACDS.Entity)other, ACDS.Intersect.ExtendArgument, intersectPointsCollection, 0, 0);
        }


        // Returns the hit closest to referencePoint, or null if no piece intersects.
        ADS.Point3d? closestPoint = null;
        var closestDistance = Double.PositiveInfinity;
        foreach (ADS.Point3d p in intersectPointsCollection) {
            if (referencePoint.DistanceTo(p) < closestDistance) {
                closestDistance = referencePoint.DistanceTo(p);
                closestPoint = p;
            }
        }

        return closestPoint;
    }

}
