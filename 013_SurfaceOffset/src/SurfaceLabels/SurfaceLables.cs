/*
 * Places Civil 3D labels on a TIN surface according to a shared settings object: elevation labels
 * at vertices, numbered labels at triangle centroids, and slope labels on triangle edges. Vertex
 * and edge labels can be limited by inclusive upper and lower bounds. AddLables opens the surface
 * and runs the label builders, and AddEventHandler ties the surface's Modified event and the
 * document manager's deactivation event to handlers. The settings live in a static property, so
 * every instance reads whatever the last settings-taking constructor stored. RemoveEventHandlers
 * undoes these hooks and erases elevation and slope labels from every surface in the active
 * drawing.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using System;
using System.Linq;
using System.Windows.Input;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;

namespace SurfaceLabels
{
	public partial class SurfaceLables
    {
        private Autodesk.AutoCAD.ApplicationServices.DocumentCollection docMan = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
        /// <summary>
        /// Static, so the parameterless constructor and every other instance share the settings
        /// passed to the most recent SurfaceLables(Settings) call.
        /// </summary>
        private static Settings _Settings { get; set; }
        
        public SurfaceLables(Settings setting)
        {
            // The settings are stored before Execute runs because every label builder reads
            // _Settings.
            _Settings = setting;
            Execute();
        }

        public SurfaceLables()
        {

        }

        /// <summary>
        /// A null surface id returns at once, before the wait cursor is set.
        /// </summary>
        private void AddLables(Transaction ta, ObjectId SurfaceID)
        {
            if (SurfaceID.IsNull)
                return;

            Mouse.OverrideCursor = Cursors.Wait;

            TinSurface TinSurf = (TinSurface)ta.GetObject(SurfaceID, OpenMode.ForRead);

            if (_Settings.IsAddElevationLabels)
            {
                // Each vertex is tested against the elevation bounds in AddVertexLabels.
                AddVertexLabels(TinSurf.Vertices, SurfaceID);
            }

            if (_Settings.IsAddTriangleNumbers || _Settings.IsAddSlopeLabels)
            {
                // Numbering starts at 1 and advances only after a centroid label is created. If
                // AddCentriodLabel throws, the empty catch also skips that triangle's slope labels
                // and leaves the count unchanged, so the numbers stay contiguous.
                int count = 1;
                foreach (TinSurfaceTriangle triangle in TinSurf.Triangles)
                {
                    try
                    {
                        if (_Settings.IsAddTriangleNumbers)
                        {
                            AddCentriodLabel(triangle, SurfaceID, count, ta);
                            count++;
                        }
                        if (_Settings.IsAddSlopeLabels)
                        {
                            AddSlopeLabels(triangle, SurfaceID);
                        }
                    }
                    catch { }
                }
            }

            Mouse.OverrideCursor = Cursors.Arrow;
        }

        /// <summary>
        /// Erases every elevation label and every slope label that the Civil API lists for the
        /// surface, not only labels placed here. The labels are opened for write through the
        /// caller's transaction, so the erasures take effect only when that transaction commits.
        /// The first failure silently stops the remaining erasures.
        /// </summary>
        private void RemoveOLDLables(Transaction ta, ObjectId SurfaceID)
        {
            try
            {
                ObjectId[] ElevationLabels = SurfaceElevationLabel.GetAvailableSurfaceElevationLabelIds(SurfaceID);
                foreach (ObjectId ID in ElevationLabels)
                {
                    var DBObject = ta.GetObject(ID, OpenMode.ForWrite) as Entity;
                    DBObject.Erase();
                }
                
                ObjectId[] SlopeLabels = SurfaceSlopeLabel.GetAvailableSurfaceSlopeLabelIds(SurfaceID);
                foreach (ObjectId ID in SlopeLabels)
                {
                    var DBObject = ta.GetObject(ID, OpenMode.ForWrite) as Entity;
                    DBObject.Erase();
                }

            }
            catch{ }
        }
        
        /// <summary>
        /// The transaction argument is not used. The surface is opened through its ObjectId, which
        /// needs a transaction already running on its database.
        /// </summary>
        public void AddEventHandler(Transaction ta, ObjectId SurfaceID)
        {
            // On document deactivation, all hooks and labels are cleared through
            // RemoveEventHandlers.
            docMan.DocumentToBeDeactivated += docMan_DocumentCreated;
            
            if (!SurfaceID.IsNull)
                (SurfaceID.GetObject(OpenMode.ForWrite) as TinSurface).Modified += Update_labels;
        }

        private void docMan_DocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            RemoveEventHandlers();
        }


        /// <summary>
        /// Locks the active document and uses an open-close transaction to visit every surface in
        /// the Civil document. For each surface, labels are erased first and the Modified handler
        /// is detached second, so a failure while detaching does not undo the erasure. The
        /// per-surface catch lets one bad surface be skipped without stopping the others. The outer
        /// catch swallows anything else, including a missing active document.
        /// </summary>
        public void RemoveEventHandlers()
        {
            try
            {
                // Remove the DocumentToBeDeactivated event
                docMan.DocumentToBeDeactivated -= docMan_DocumentCreated;

                // Remove modified events from TIN surfaces
                var doc = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                using var docLock = doc.LockDocument();
                var db = doc.Database;
                var tr = db.TransactionManager.StartOpenCloseTransaction();
                try
                {
                    foreach (ObjectId id in CivilDocument.GetCivilDocument(db).GetSurfaceIds())
                    {
                        TinSurface surface = tr.GetObject(id, OpenMode.ForRead) as TinSurface;
                        try
                        {
                            RemoveOLDLables(tr, id);
                            surface.Modified -= Update_labels;
                        }
                        catch { }
                    }

                    // The commit makes the erasures done by RemoveOLDLables permanent.
                    tr.Commit();
                }
                finally
                {
                    tr.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds a temporary closed polyline through the triangle's three plan-view vertices and
        /// turns it into a region to find the centroid. A surface elevation label is placed at that
        /// point, and its text is replaced with the triangle number. Each AddVertexAt at index 0
        /// pushes the earlier vertices back, giving the order V3, V2, V1. That does not change a
        /// closed triangle's area or centroid.
        /// </summary>
        private void AddCentriodLabel(TinSurfaceTriangle triangle, ObjectId SurfaceID, int Tcount, Transaction ta)
        {
            Polyline polyline = new Polyline();
            polyline.AddVertexAt(
                0,
                new Autodesk.AutoCAD.Geometry.Point2d(triangle.Vertex1.Location.X,
                  triangle.Vertex1.Location.Y),
                0, 0, 0
              );
            polyline.AddVertexAt(
              0,
              new Autodesk.AutoCAD.Geometry.Point2d(triangle.Vertex2.Location.X,
                triangle.Vertex2.Location.Y),
              0, 0, 0
            );
            polyline.AddVertexAt(
              0,
              new Autodesk.AutoCAD.Geometry.Point2d(triangle.Vertex3.Location.X,
                triangle.Vertex3.Location.Y),
              0, 0, 0
            );
            polyline.Closed = true;
            DBObjectCollection objs = new DBObjectCollection();
            objs.Add(polyline);
            // CreateFromCurves returns a collection; the single closed polyline yields one region
            // at index 0.
            Region shape = (Region)Autodesk.AutoCAD.DatabaseServices.Region.CreateFromCurves(objs)[0];

            Point3d origin = new Point3d(0, 0, 0);
            Vector3d xAxis = new Vector3d(1, 0, 0);
            Vector3d yAxis = new Vector3d(0, 1, 0);

            // With the WCS origin and X/Y axes as the plane, the centroid comes back in drawing
            // X/Y. For example, vertices (0,0), (3,0) and (0,3) give a centroid of (1,1).
            Point2d centroid = shape.AreaProperties(ref origin, ref xAxis, ref yAxis).Centroid;

            ObjectId labelId = SurfaceElevationLabel.Create(SurfaceID, centroid, _Settings.CentriodStyleID, ObjectId.Null);
            SurfaceElevationLabel label = (SurfaceElevationLabel)ta.GetObject(labelId, OpenMode.ForWrite);
            // Every text component of the centroid style is overridden with the number, so the
            // label shows, say, "7" instead of an elevation.
            foreach (ObjectId id in label.GetTextComponentIds())
                label.SetTextComponentOverride(id, Tcount.ToString(), Autodesk.Civil.TextJustificationType.MiddleCenter);

            // Neither the polyline nor the region was added to the database, so both are disposed
            // here once the centroid is known.
            polyline.Dispose();
            shape.Dispose();
        }

        /// <summary>
        /// Labels each of the triangle's three edges by passing the edge's end points in plan. An
        /// edge shared by two triangles is processed once for each triangle. With no bound enabled,
        /// every edge is labelled. Otherwise, GetSlope gives the edge's signed percent grade, and
        /// that value is compared with the enabled bounds, inclusive at both ends.
        /// </summary>
        private void AddSlopeLabels(TinSurfaceTriangle triangle, ObjectId SurfaceID)
        {
            Point3d TR1V1 = triangle.Edge1.Vertex1.Location;
            Point3d TR1V2 = triangle.Edge1.Vertex2.Location;

            Point3d TR2V1 = triangle.Edge2.Vertex1.Location;
            Point3d TR2V2 = triangle.Edge2.Vertex2.Location;

            Point3d TR3V1 = triangle.Edge3.Vertex1.Location;
            Point3d TR3V2 = triangle.Edge3.Vertex2.Location;

            if (!_Settings.IsSlopeGreaterThan && !_Settings.IsSlopeLessThan)
            {
                SurfaceSlopeLabel.Create(SurfaceID,
                new Autodesk.AutoCAD.Geometry.Point2d(TR1V1.X, TR1V1.Y),
                new Autodesk.AutoCAD.Geometry.Point2d(TR1V2.X, TR1V2.Y),
                _Settings.SlopeStyleID);

                SurfaceSlopeLabel.Create(SurfaceID,
               new Autodesk.AutoCAD.Geometry.Point2d(TR2V1.X, TR2V1.Y),
               new Autodesk.AutoCAD.Geometry.Point2d(TR2V2.X, TR2V2.Y),
               _Settings.SlopeStyleID);

                SurfaceSlopeLabel.Create(SurfaceID,
               new Autodesk.AutoCAD.Geometry.Point2d(TR3V1.X, TR3V1.Y),
               new Autodesk.AutoCAD.Geometry.Point2d(TR3V2.X, TR3V2.Y),
               _Settings.SlopeStyleID);
            }

            else if (_Settings.IsSlopeGreaterThan && _Settings.IsSlopeLessThan)
            {
                // Despite its name, EdgeLength holds the signed grade from GetSlope. For example,
                // with bounds 2 and 10, an edge at 5.5 is labelled, while one at -5.5 (running
                // downhill from Vertex1 to Vertex2) is not.
                double EdgeLength;
                EdgeLength = GetSlope(TR1V1, TR1V2);
                if (EdgeLength >= _Settings.SlopeGreaterThan && EdgeLength <= _Settings.SlopeLessThan)
                {
                    SurfaceSlopeLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(TR1V1.X, TR1V1.Y),
                   new Autodesk.AutoCAD.Geometry.Point2d(TR1V2.X, TR1V2.Y),
                   _Settings.SlopeStyleID);
                }
                EdgeLength = GetSlope(TR2V1, TR2V2);
                if (EdgeLength >= _Settings.SlopeGreaterThan && EdgeLength <= _Settings.SlopeLessThan)
                {
                    SurfaceSlopeLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(TR2V1.X, TR2V1.Y),
                   new Autodesk.AutoCAD.Geometry.Point2d(TR2V2.X, TR2V2.Y),
                   _Settings.SlopeStyleID);
                }
                EdgeLength = GetSlope(TR3V1, TR3V2);
                if (EdgeLength >= _Settings.SlopeGreaterThan && EdgeLength <= _Settings.SlopeLessThan)
                {
                    SurfaceSlopeLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(TR3V1.X, TR3V1.Y),
                   new Autodesk.AutoCAD.Geometry.Point2d(TR3V2.X, TR3V2.Y),
                   _Settings.SlopeStyleID);
                }
            }
            else if (_Settings.IsSlopeGreaterThan && !_Settings.IsSlopeLessThan)
            {
                double EdgeLength;
                EdgeLength = GetSlope(TR1V1, TR1V2);
                if (EdgeLength >= _Settings.SlopeGreaterThan)
                {
                    SurfaceSlopeLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(TR1V1.X, TR1V1.Y),
                   new Autodesk.AutoCAD.Geometry.Point2d(TR1V2.X, TR1V2.Y),
                   _Settings.SlopeStyleID);
                }
                EdgeLength = GetSlope(TR2V1, TR2V2);
                if (EdgeLength >= _Settings.SlopeGreaterThan)
                {
                    SurfaceSlopeLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(TR2V1.X, TR2V1.Y),
                   new Autodesk.AutoCAD.Geometry.Point2d(TR2V2.X, TR2V2.Y),
                   _Settings.SlopeStyleID);
                }
                EdgeLength = GetSlope(TR3V1, TR3V2);
                if (EdgeLength >= _Settings.SlopeGreaterThan)
                {
                    SurfaceSlopeLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(TR3V1.X, TR3V1.Y),
                   new Autodesk.AutoCAD.Geometry.Point2d(TR3V2.X, TR3V2.Y),
                   _Settings.SlopeStyleID);
                }
            }
            else if (!_Settings.IsSlopeGreaterThan && _Settings.IsSlopeLessThan)
            {
                double EdgeLength;
                EdgeLength = GetSlope(TR1V1, TR1V2);
                if (EdgeLength <= _Settings.SlopeLessThan)
                {
                    SurfaceSlopeLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(TR1V1.X, TR1V1.Y),
                   new Autodesk.AutoCAD.Geometry.Point2d(TR1V2.X, TR1V2.Y),
                   _Settings.SlopeStyleID);
                }
                EdgeLength = GetSlope(TR2V1, TR2V2);
                if (EdgeLength <= _Settings.SlopeLessThan)
                {
                    SurfaceSlopeLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(TR2V1.X, TR2V1.Y),
                   new Autodesk.AutoCAD.Geometry.Point2d(TR2V2.X, TR2V2.Y),
                   _Settings.SlopeStyleID);
                }
                EdgeLength = GetSlope(TR3V1, TR3V2);
                if (EdgeLength <= _Settings.SlopeLessThan)
                {
                    SurfaceSlopeLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(TR3V1.X, TR3V1.Y),
                   new Autodesk.AutoCAD.Geometry.Point2d(TR3V2.X, TR3V2.Y),
                   _Settings.SlopeStyleID);
                }
            }
        }
        
        /// <summary>
        /// Places an elevation label at each vertex's X/Y. The vertex Z is tested against the
        /// enabled bounds, inclusive at both ends. For example, with only a lower bound of 100,
        /// vertices at 100.0 and 120.3 are labelled and one at 99.9 is skipped.
        /// </summary>
        private void AddVertexLabels(TinSurfaceVertexCollection Vertices, ObjectId SurfaceID)
        {
            foreach (TinSurfaceVertex vertex in Vertices)
            {
                //neither _Settings.IsElevationGreaterThan nor _Settings.IsElevationLessThan is selected
                if (!_Settings.IsElevationGreaterThan && !_Settings.IsElevationLessThan)
                {
                    SurfaceElevationLabel.Create(SurfaceID,
                new Autodesk.AutoCAD.Geometry.Point2d(vertex.Location.X, vertex.Location.Y),
                _Settings.ElevationStyleID, ObjectId.Null);
                }
                //both _Settings.IsElevationGreaterThan and _Settings.IsElevationLessThan are selected
                else if (_Settings.IsElevationGreaterThan && _Settings.IsElevationLessThan)
                {
                    if (vertex.Location.Z >= _Settings.ElevationGreaterThan && vertex.Location.Z <= _Settings.ElevationLessThan)
                    {
                        SurfaceElevationLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(vertex.Location.X, vertex.Location.Y),
                   _Settings.ElevationStyleID, ObjectId.Null);
                    }
                }
                //only _Settings.IsElevationGreaterThan is selected
                else if (_Settings.IsElevationGreaterThan && !_Settings.IsElevationLessThan)
                {
                    if (vertex.Location.Z >= _Settings.ElevationGreaterThan)
                    {
                        SurfaceElevationLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(vertex.Location.X, vertex.Location.Y),
                   _Settings.ElevationStyleID, ObjectId.Null);
                    }
                }
                //only _Settings.IsElevationLessThan is selected
                else if (!_Settings.IsElevationGreaterThan && _Settings.IsElevationLessThan)
                {
                    if (vertex.Location.Z <= _Settings.ElevationLessThan)
                    {
                        SurfaceElevationLabel.Create(SurfaceID,
                   new Autodesk.AutoCAD.Geometry.Point2d(vertex.Location.X, vertex.Location.Y),
                   _Settings.ElevationStyleID, ObjectId.Null);
                    }
                }




            }
        }

        /// <summary>
        /// Returns the percent grade from P1 to P2, rounded to two decimals: rise divided by
        /// horizontal run, times 100. For example, (0,0,10) to (3,4,11) gives a run of 5 and a rise
        /// of 1, so 20.00. Reversing the points gives -20.00.
        /// </summary>
        private double GetSlope(Point3d P1, Point3d P2)
        {
            double Xlength = P2.X - P1.X;
            double Ylength = P2.Y - P1.Y;
            double Zlength = P2.Z - P1.Z;
            double SlopeLength = Math.Sqrt(Math.Pow(Xlength, 2) + Math.Pow(Ylength, 2));
            return Math.Round((((Zlength / SlopeLength) * 100.0)), 2);
        }

        /// <summary>
        /// Labels are added first, and the surface's Modified handler is attached afterwards.
        /// </summary>
        private void AddLablesAndEventHandler(Autodesk.AutoCAD.DatabaseServices.Transaction ta)
        {
            AddLables(ta, _Settings.SurfaceID);
            AddEventHandler(ta, _Settings.SurfaceID);
        }
    }
}
