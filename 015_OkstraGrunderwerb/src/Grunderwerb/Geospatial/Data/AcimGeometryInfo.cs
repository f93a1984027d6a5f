using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using OSGeo.MapGuide;

namespace Grunderwerb.Geospatial.Data
{

    /// <summary>
    /// Address fields read from the parcel layer; each comment gives the source column name.
    /// </summary>
    public class AddressInfo
    {
        public string FID { get; set; } // "FID"
        public string BESTIMMUNGSLAND { get; set; } // "BESTIMMUNGSLAND";
        public string HAUSNUMMER { get; set; } // "HAUSNUMMER";
        public string ORT_POST { get; set; } // "ORT_POST";
        public string POSTLEITZAHLPOSTZUSTELLUNG { get; set; } // "POSTLEITZAHLPOSTZUSTELLUNG";
        public string STRASSE { get; set; }//"STRASSE"
    }//class

    /// <summary>
    /// This class is to load Buchungsstelle properties from flurstueck layer in the current WFS
    /// </summary>
    public class Buchungsstelle
    {
        /// <summary>
        /// Gets or sets the buchungsstelle unique identifier.
        /// </summary>
        /// <value>
        /// The Buchungsstelle unique identifier.
        /// </value>
        public string FID { get; set; }
        /// <summary>
        /// Gets or sets the fid istbestandteilvon.
        /// </summary>
        /// <value>
        /// The buchungsstelle istbestandteilvon unique identifier.
        /// </value>
        public string FID_ISTBESTANDTEILVON { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Buchungsstelle"/> class.
        /// </summary>
        public Buchungsstelle()
        {

        }

        public override string ToString()
        {
            return FID;
        }
    }//class  

    /// <summary>
    /// This class is to load Fstnutzung properties from flurstueck layer in the current WFS
    /// </summary>
    public class FSTNUTZUNG
    {
        #region Geometry Information

        public MgGeometry Geometry { get; set; }
        public Point3dCollection Boundary { get; set; }
        #endregion


        /// <summary>
        /// Gets or sets the Unique flurstueck identifier.
        /// </summary>
        /// <value>
        /// The Fst_Nt unique identifier.
        /// </value>
        public string FID { get; set; }

        /// <summary>
        /// Gets or sets the area.
        /// </summary>
        /// <value>
        /// The area.
        /// </value>
        public string Area { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string id { get; set; }

        /// <summary>
        /// Gets or sets the izb.
        /// </summary>
        /// <value>
        /// The izb.
        /// </value>
        public string Izb { get; set; }

        /// <summary>
        /// Gets or sets the fst identifier.
        /// </summary>
        /// <value>
        /// The fst identifier.
        /// </value>
        public string Fst_ID { get; set; }

        /// <summary>
        /// Gets or sets the flurstueckskennzeichen.
        /// </summary>
        /// <value>
        /// The flurstueckskennzeichen.
        /// </value>
        public string Flurstueckskennzeichen { get; set; }

        /// <summary>
        /// Gets or sets the art tabelle.
        /// </summary>
        /// <value>
        /// The art tabelle.
        /// </value>
        public string Art_Table { get; set; }

        /// <summary>
        /// Gets or sets the eig1.
        /// </summary>
        /// <value>
        /// The eig1.
        /// </value>
        public string Eig1 { get; set; }

        /// <summary>
        /// Gets or sets the nutzungart.
        /// </summary>
        /// <value>
        /// The nutzungart.
        /// </value>
        public Nutzungart Nutzungart { get; set; }//has a Short Value and Long Value

        /// <summary>
        /// Initializes a new instance of the <see cref="FSTNUTZUNG" /> class.
        /// </summary>
        /// <param name="geometry">The geometry.</param>
        /// <param name="ArcInterval">The arc interval.</param>
        /// <param name="FeatureReader">The feature reader.</param>
        /// <param name="Nutzungarts">The nutzungarts.</param>
        /// <param name="AllProperties">All property names.</param>
        public FSTNUTZUNG(MgGeometry geometry, double ArcInterval, MgFeatureReader FeatureReader, List<Nutzungart> Nutzungarts, List<string> AllProperties)
        {
            // Boundary is sampled with the same arc interval as parcels so usage and parcel
            // outlines line up.
            GeometryInformation geometryInformation = new(geometry, ArcInterval);
            Geometry = geometry;
            Boundary = geometryInformation.Vertices;

            FID = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "fid"));
            Area = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "area"));
            id = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "id"));
            Fst_ID = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "fst_id"));
            Flurstueckskennzeichen = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "flurstueckskennzeichen"));
            Art_Table = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "art_tabelle"));
            Eig1 = Layers.ReadProperty(FeatureReader, Layers.GetPropertyName(AllProperties, "eig1"));

            // Eig1 takes precedence; Art_Table is the fallback key. Both match on ShortValue and
            // an unmatched key leaves Nutzungart null.
            if (!string.IsNullOrEmpty(Eig1))
            {
                Nutzungart = Nutzungarts.Where(n => n.ShortValue == Eig1).FirstOrDefault();
            }
            else
            {
                Nutzungart = Nutzungarts.Where(n => n.ShortValue == Art_Table).FirstOrDefault();
            }
        }
    }//class

    //IN EIG1 DATA ATTRIBUTE => The shortvalue 71080 is the leading 5 Categories field in ALKIS- WFS which actually corresponding to 71080_0521 in MGE database
    public class Nutzungart
    {
        /// <summary>
        /// Gets or sets the short value.
        /// </summary>
        /// <value>
        /// The short value.
        /// </value>
        public string ShortValue { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; set; }
        public string ALKISIDENTIFIER { get; set; } //WWAA2/ WWAAAA – 5 digits
        public string KEYIDENTIFIER { get; set; } //_AACC - 0481 – 4 digits
        //AACC-Schlüssel

        /// <summary>
        /// Gets or sets the okstra key.
        /// </summary>
        /// <value>
        /// The okstra key.
        /// </value>
        public int OKSTRAKEY { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Nutzungart"/> class.
        /// </summary>
        /// <param name="shortValue">The short value.</param>
        /// <param name="value">The value.</param>
        public Nutzungart(string shortValue, string value)
        {
            ShortValue = shortValue;
            Value = value;

            // A ten-character value splits as five digits, a separator, four digits: for example
            // 71080_0521 gives 71080 and 0521, and OKSTRAKEY 710800521.
            if (shortValue.Length == 10)
            {//Eig1 
                ALKISIDENTIFIER = ShortValue[..5];
                KEYIDENTIFIER = ShortValue[6..];
                // Convert.ToInt32 throws if either part is not numeric, so malformed short values
                // fail construction.
                OKSTRAKEY = Convert.ToInt32(ALKISIDENTIFIER + KEYIDENTIFIER);
            }
            else if (shortValue.Length == 5)
            {//Art_Table does not have AACC = 0000

                ALKISIDENTIFIER = ShortValue;
                KEYIDENTIFIER = "0000";
                OKSTRAKEY = Convert.ToInt32(ALKISIDENTIFIER + KEYIDENTIFIER);
            }
            else
            { /*DO NOTHING*/ }
        }
    }//class

    public class Gemarkung
    {
        /// <summary>
        /// Gets or sets the FID.
        /// </summary>
        /// <value>
        /// The FID.
        /// </value>
        public string FID { get; set; }

        /// <summary>
        /// Gets or sets the bezeichnung.
        /// </summary>
        /// <value>
        /// The bezeichnung.
        /// </value>
        public string BEZEICHNUNG { get; set; }//Fk_Gemarkung

        /// <summary>
        /// Gets or sets the fid schlüssel.
        /// </summary>
        /// <value>
        /// The fid schlüssel.
        /// </value>
        public string FID_SCHLUESSEL { get; set; }

        /// <summary>
        /// Gets or sets the schlüssel gesamt.
        /// </summary>
        /// <value>
        /// The schlüssel gesamt.
        /// </value>
        public string SCHLUESSELGESAMT { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Gemarkung"/> class.
        /// </summary>
        public Gemarkung()
        {

        }

        public override string ToString()
        {
            return FID;
        }
    }//class


    /// <summary>
    /// Computes area, centroid and an arc-sampled boundary for a single polygon or curve polygon.
    /// Other geometry types keep empty vertices, zero area and the default centroid.
    /// </summary>
    public class GeometryInformation
    {
        /// <summary>
        /// Gets or sets the geometry.
        /// </summary>
        /// <value>
        /// The geometry.
        /// </value>
        public MgGeometry Geometry { get; set; }

        private double _Area;
        /// <summary>
        /// Gets or sets the area.
        /// </summary>
        /// <value>
        /// The area.
        /// </value>
        public double Area
        {
            get { return _Area; }
            set { _Area = value; }
        }

        /// <summary>
        /// Gets or sets the centriod.
        /// </summary>
        /// <value>
        /// The centriod.
        /// </value>
        public Point3d Centriod { get; set; }

        /// <summary>
        /// Gets or sets the vertices.
        /// </summary>
        /// <value>
        /// The vertices.
        /// </value>
        public Point3dCollection Vertices { get; set; }
        private double ArcInterval { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeometryInformation"/> class.
        /// </summary>
        /// <param name="geometry">The geometry.</param>
        /// <param name="arcInterval">The arc interval.</param>
        public GeometryInformation(MgGeometry geometry, double arcInterval)
        {
            Geometry = geometry;
            ArcInterval = arcInterval;
            Vertices = [];
            // Area and Centriod are set as a side effect of building the vertices, so they are
            // valid only after this call.
            Vertices = GetVertices();
        }
        private Point3dCollection GetVertices()
        {
            Point3dCollection _Vertices = [];
            if (Geometry.GeometryType == (uint)MgGeometryType.CurvePolygon)
            {
                _Vertices = GetCurvePolygonInformation();
            }
            else if (Geometry.GeometryType == (uint)MgGeometryType.Polygon)
            {
                _Vertices = GetPolygonInformation();
            }
            return _Vertices;
        }
        private Point3dCollection GetPolygonInformation()
        {
            MgPolygon mgPolygon = (MgPolygon)Geometry;
            Area = mgPolygon.Area;
            Centriod = ConvertToPoint3D(mgPolygon.Centroid);
            return GetParcelBoundary(Geometry);
        }
        private Point3dCollection GetCurvePolygonInformation()
        {
            Point3dCollection points = [];
            // Only the exterior ring is walked; holes are ignored in the boundary and in the
            // fallback polyline area.
            MgCurveRing curveRing = ((MgCurvePolygon)Geometry).ExteriorRing;
            int aSegmentCount = curveRing.Count;
            Point3d aStartPoint = new Point3d();
            Point3d aEndPoint = new Point3d();
            using Polyline aPolyline = new Polyline();
            try
            {
                for (int i = 0; i < aSegmentCount; i++)
                {
                    MgCurveSegment aSegment = curveRing.GetSegment(i);
                    Point3dCollection CirclePoints = [];
                    if (aSegment is MgArcSegment)
                    {
                        MgArcSegment aArcSegment = (MgArcSegment)aSegment;
                        CircularArc3d aCircularArc3D = new(ConvertToPoint3D(aArcSegment.StartCoordinate), ConvertToPoint3D(aArcSegment.ControlCoordinate), ConvertToPoint3D(aArcSegment.EndCoordinate));
                        using Autodesk.AutoCAD.DatabaseServices.Arc aArc = ConvertCircularArcToArc(aCircularArc3D);
                        CirclePoints = GetVertices(aArc);
                        // The first arc adds its own start point; later arcs rely on the previous
                        // segment's end point already being in the list.
                        if (i == 0)
                        {
                            aStartPoint = ConvertToPoint3D(aSegment.GetStartCoordinate());
                            aEndPoint = ConvertToPoint3D(aSegment.GetEndCoordinate());

                            points.Add(aStartPoint);
                            foreach (Point3d aPoint in CirclePoints)
                            {
                                points.Add(aPoint);
                            }
                            points.Add(aEndPoint);
                        }
                        else
                        {
                            Point3d aPossibleStartPoint = ConvertToPoint3D(aSegment.GetStartCoordinate());
                            Point3d aPossibleEndPoint = ConvertToPoint3D(aSegment.GetEndCoordinate());
                            // An arc whose start does not exactly match the previous end is
                            // dropped; the comparison uses the default geometry tolerance.
                            if (aEndPoint == aPossibleStartPoint)
                            {
                                foreach (Point3d aPoint in CirclePoints)
                                {
                                    points.Add(aPoint);
                                }
                                points.Add(aPossibleEndPoint);

                                aEndPoint = ConvertToPoint3D(aSegment.GetEndCoordinate());
                                aStartPoint = ConvertToPoint3D(aSegment.GetStartCoordinate());
                            }
                            else
                            {/*DO NOTHING*/}
                        }
                    }
                    else if (aSegment is MgLinearSegment)
                    {
                        MgCoordinateIterator Coordinates = ((MgLinearSegment)aSegment).GetCoordinates();
                        while (Coordinates.MoveNext())
                        {
                            Point3d aCurrentPoint = ConvertToPoint3D(Coordinates.GetCurrent());
                            points.Add(aCurrentPoint);

                            // Tracking the last linear point lets a following arc check continuity
                            // against it.
                            aEndPoint = aCurrentPoint;
                        }
                    }
                    else
                    { /*DO NOTHING*/ }
                }
            }
            catch
            {

                // On failure a tiny buffer turns the curve polygon into a plain polygon whose
                // exterior ring can be read directly; if the result is not a Polygon, points keep
                // whatever was gathered before the failure.
                Geometry = Geometry.Buffer(0.001, null);
                if (Geometry.GeometryType == (uint)MgGeometryType.Polygon)
                {
                    points = GetParcelBoundary(Geometry);
                }


            }
            {
                int count = points.Count;
                for (int i = 0; i < count; i++)
                {

                    // A temporary, unsaved polyline gives extents and an area fallback; the bulge
                    // of 0 makes every edge straight, so arcs count only through their sampled
                    // points.
                    aPolyline.AddVertexAt(i, new Point2d(points[i].X, points[i].Y), 0, 1, 1);
                }
            }
            aPolyline.Closed = true;

            Extents3d ext = aPolyline.GeometricExtents;
            // The midpoint of the bounding box serves as centroid when the geometry cannot supply
            // one.
            Point3d midPoint = ext.MinPoint + ((ext.MaxPoint - ext.MinPoint) / 2);

            try
            {
                if (Geometry.Centroid is not null)
                {
                    Centriod = ConvertToPoint3D(Geometry.Centroid);
                }
                else
                {
                    Centriod = midPoint;
                }
            }
            catch
            {
                Centriod = midPoint;
            }
            try
            {
                // A zero or NaN area from the geometry is replaced by the polyline area of the
                // sampled boundary.
                if (Geometry.Area is 0 || double.IsNaN(Geometry.Area))
                {
                    Area = aPolyline.Area;
                }
                else
                {
                    Area = Geometry.Area;
                }
            }
            catch
            {
                Area = aPolyline.Area;
            }
            return points;
        }

        private Autodesk.AutoCAD.DatabaseServices.Arc ConvertCircularArcToArc(CircularArc3d arc)
        {
            // CircularArc3d angles are measured from its reference vector, while Arc angles start
            // at the plane's X axis; adding this offset aligns the two.
            Vector3d refVector = arc.ReferenceVector;

            Plane plane = new(arc.Center, arc.Normal);
            double sAngle = refVector.AngleOnPlane(plane);

            return new Autodesk.AutoCAD.DatabaseServices.Arc(arc.Center, arc.Normal, arc.Radius, arc.StartAngle + sAngle, arc.EndAngle + sAngle);
        }
        /// <summary>
        /// Samples points every ArcInterval along the arc, excluding both end points, stopping once
        /// the remaining straight-line distance is within one interval. For a 10 m arc and interval
        /// 3, points fall at 3, 6 and 9.
        /// </summary>
        private Point3dCollection GetVertices(Autodesk.AutoCAD.DatabaseServices.Arc arc)
        {
            Point3dCollection CirclePoints = [];
            if (arc == null)
            {
                return CirclePoints;
            }

            double arclenght = ArcInterval;
            try
            {
                double parameter = ArcInterval;
                Point3d startpoint = arc.StartPoint;
                Point3d endpt = arc.EndPoint;
                Point3d pt = arc.GetPointAtDist(parameter);

                double distance = pt.DistanceTo(endpt);

                // A zero or negative interval never advances the distance and would loop without
                // end.
                while (distance > arclenght)
                {
                    pt = arc.GetPointAtDist(parameter);

                    CirclePoints.Add(pt);
                    distance = pt.DistanceTo(endpt);
                    parameter += arclenght;
                }
            }
            catch (System.Exception)
            {
                // If sampling fails, only the end points are kept, so the arc becomes a straight
                // chord.
                CirclePoints.Add(arc.StartPoint);
                CirclePoints.Add(arc.EndPoint);
            }
            return CirclePoints;
        }
        private static Point3dCollection GetParcelBoundary(MgGeometry geometry)
        {
            Point3dCollection BoundaryPointsList = [];
            try
            {
                // Throws for non-polygon input, which the catch turns into an empty boundary.
                MgCoordinateIterator CoordinatesIterator = ((MgRing)((MgPolygon)geometry).GetExteriorRing()).GetCoordinates();
                while (CoordinatesIterator.MoveNext())
                {
                    Point3d point = ConvertToPoint3D(CoordinatesIterator.GetCurrent());
                    BoundaryPointsList.Add(point);
                }
            }
            catch
            { /*DO NOTHING */ }
            return BoundaryPointsList;
        }
        private static Point3d ConvertToPoint3D(MgCoordinate Coordinate)
        {
            Point3d Point = new();
            try
            {
                // Two-dimensional coordinates report NaN for Z; these are placed at elevation
                // zero.
                if (double.IsNaN(Coordinate.Z))
                {
                    Point = new(Coordinate.X, Coordinate.Y, 0);
                }
                else
                {
                    Point = new(Coordinate.X, Coordinate.Y, Coordinate.Z);
                }
            }
            catch
            { /*DO NOTHING |DO NOT ACTIVATE MESSAGE*/ }
            // On failure the origin is returned, so a bad coordinate shows up as a point at 0,0,0.
            return Point;
        }
        private static Point3d ConvertToPoint3D(MgPoint ParcelPoint)
        {
            Point3d Point = new();
            try
            {
                MgCoordinate Coordinate = ParcelPoint.GetCoordinate();
                if (double.IsNaN(Coordinate.Z))
                {
                    Point = new(Coordinate.X, Coordinate.Y, 0);
                }
                else
                {
                    Point = new(Coordinate.X, Coordinate.Y, Coordinate.Z);
                }
            }
            catch
            { /*DO NOTHING |DO NOT ACTIVATE MESSAGE*/}
            return Point;
        }
    } //Class

};//namespace
