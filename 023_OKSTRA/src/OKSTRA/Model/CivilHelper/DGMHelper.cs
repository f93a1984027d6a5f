/*
 * Collects the DGM data of the active drawing in its constructor. A first transaction reads every
 * surface style id and name into Names. A second transaction walks each TinSurface of the working
 * database and skips those without vertices. For each remaining surface it fills an ExportableDGM
 * with the triangles from GetGeometry, the valid vertex locations and the breaklines from
 * GetBreakLines, then adds it to ListofDGMS. Both static helpers only read the surface passed to
 * them and return a new GeometryInfo, and every object is opened for read.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions.DatabaseServices;
using CommunityToolkit.Mvvm.ComponentModel;
using OKSTRA.Model.Export;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    public partial class DGMHelper
    {
        #region Methods

        /// <summary>
        /// Ermittelt die Dreiecke (Faces) des DGM
        /// </summary>
        private static GeometryInfo GetGeometry(TinSurface Surface)
        {
            // Each TinSurfaceTriangle is copied into a Triangle of three vertex locations; a
            // surface without triangles yields an empty GeometryInfo.
            TinSurfaceTriangleCollection TriangleObjects = Surface.GetTriangles(false);
            GeometryInfo geometry = new GeometryInfo();

            if (TriangleObjects.Count > 0)
            {
                foreach (TinSurfaceTriangle triangle in TriangleObjects)
                {
                    // A triangle is kept only when it and all three of its vertices report
                    // IsValid, so Triangle never receives the location of an invalid vertex.
                    if (triangle.IsValid && triangle.Vertex1.IsValid && triangle.Vertex2.IsValid && triangle.Vertex3.IsValid)
                    {
                        var t = new Triangle(triangle.Vertex1.Location, triangle.Vertex2.Location, triangle.Vertex3.Location);
                        geometry.Triangles.Add(t);
                    }
                }
            }
            return geometry;
        }

        /// <summary>
        /// Ermittelt die Bruchkanten des DGM
        /// </summary>
        private static GeometryInfo GetBreakLines(TinSurface Surface)
        {
            // Despite its name, circularPoint collects breakline point arrays, not arcs: each
            // entry added to its vertices list is the complete vertex array of one breakline.
            GeometryInfo circularPoint = new GeometryInfo();
            SurfaceDefinitionBreaklines Breaklines = Surface.BreaklinesDefinition;

            // BreaklinesDefinition holds add-breakline operations, and each operation can contain
            // several breaklines, hence the two nested index loops.
            for (int i = 0; i < Breaklines.Count; i++)
            {
                SurfaceOperationAddBreakline AddedBreaklines = Breaklines[i];
                for (int j = 0; j < AddedBreaklines.Count; j++)
                {
                    SurfaceBreakline breakline = AddedBreaklines[j];
                    bool conditionsMetForPoints = true;
                    // Only the Z of the vertex at index 1 is compared with the enabled elevation
                    // limits, and crossing either limit drops the whole breakline; e.g. with
                    // MinimumElevation 100 and ExecludeMinimumElevation set, a breakline whose
                    // Vertices[1].Z is 95 is skipped.
                    if (Surface.BuildOptions.ExecludeMinimumElevation)
                    {
                        if (breakline.Vertices[1].Z < Surface.BuildOptions.MinimumElevation)
                        {
                            conditionsMetForPoints = false;
                        }
                    }
                    if (Surface.BuildOptions.ExecludeMaximumElevation)
                    {
                        if (breakline.Vertices[1].Z > Surface.BuildOptions.MaximumElevation)
                        {
                            conditionsMetForPoints = false;
                        }
                    }
                    if (conditionsMetForPoints)
                    {
                        circularPoint.vertices.Add(breakline.Vertices);
                    }
                }
            }
            return circularPoint;
        }
        #endregion
        /// <summary>
        /// Liest alle Surfaces (DGMs) aus der CivilDocument aus.		
        /// </summary>
        public DGMHelper()
        {
            Autodesk.Civil.ApplicationServices.CivilDocument doc = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;

            Database acDb = HostApplicationServices.WorkingDatabase;

            using (Transaction ta = acDb.TransactionManager.StartTransaction())
            {
                try
                {
                    // An exception anywhere in this loop ends it silently, keeping the style names
                    // read before the failure.
                    foreach (ObjectId id in doc.Styles.SurfaceStyles)
                    {
                        SurfaceStyle surfaceStyle = (SurfaceStyle)ta.GetObject(id, OpenMode.ForRead);
                        Names.Add(id, surfaceStyle.Name);
                    }
                }
                catch
                {
                }
            }

            using (Transaction ta = acDb.TransactionManager.StartTransaction())
            {
                // Bestimme alle TIN Surface (DGM)
                foreach (ObjectId<TinSurface> id in acDb.GetAllObjectIdsOfType<TinSurface>())
                {
                    try
                    {
                        TinSurface surface = (TinSurface)ta.GetObject((ObjectId)id, OpenMode.ForRead);
                        // Surfaces without vertices are skipped before an ExportableDGM is created
                        // for them.
                        if (surface.Vertices.Count == 0) continue;
                        ExportableDGM DGM = new ExportableDGM(id);
                        DGM.Name = surface.Name;
                        DGM.Description = surface.Description;

                        // Get Triangles 
                        DGM.geometryInfo = GetGeometry(surface);

                        //Get all Points
                        DGM.AllPoints = (from v in surface.Vertices
                                         where v.IsValid
                                         select v.Location).ToList();

                        // Get Breaklines
                        DGM.BreakLines = GetBreakLines(surface);
                        // A surface reaches ListofDGMS only after all three extractions succeed;
                        // any exception drops just this surface, and the loop goes on with the
                        // next one.
                        ListofDGMS.Add(DGM);
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
        }


    }
}
