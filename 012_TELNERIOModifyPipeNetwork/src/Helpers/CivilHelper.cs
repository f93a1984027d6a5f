/*
 * Static helpers for the active Civil document: collecting surface IDs and names into AllSurfaces,
 * prompting for a rectangular area, erasing the entity referenced by id, and converting a pipe's
 * slope into the form chosen in settings. SelectArea also stores the picked corners in LeftButtom
 * and RightTop, so they are available beyond the returned polyline.
 */
using System.Linq;
using System;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD;
using System.Windows.Shapes;

namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public partial class CivilHelper
    {

        /// <summary>
        /// Collect all surfaces and add them to AllSurfaces
        /// </summary>
        public static void GetAllSurface()
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                // Adds each surface's ID and name; a surface that fails to open, cast or add is
                // skipped and the loop continues.
                foreach (ObjectId oc in CivilApplication.ActiveDocument.GetSurfaceIds())
                {
                    try
                    {
                        Autodesk.Civil.DatabaseServices.Surface surface = oc.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Surface;

                        AllSurfaces.Add(oc, surface.Name);
                    }
                    catch
                    {
                    }
                }
                ta.Commit();
            }
        }
        /// <summary>
        /// Select A boundary
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Polyline SelectArea()
        {
            // If either prompt is cancelled, this empty polyline with no vertices is returned.
            Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline();

            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {

                Editor ed = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor;

                PromptPointResult pr1 = ed.GetPoint("\n" + Properties.Resources.MessageFirstPoint);
                if (pr1.Status == PromptStatus.OK)
                {

                    PromptPointResult pr2 = ed.GetCorner("\n" + Properties.Resources.MessageSecondPoint, pr1.Value);
                    if (pr2.Status == PromptStatus.OK)
                    {
                        // Normalises the corners so the rectangle is the same for any pick order;
                        // e.g. picks (10,5) then (2,8) give LeftButtom (2,5) and RightTop (10,8).
                        LeftButtom = new Point3d(Math.Min(pr1.Value.X, pr2.Value.X), Math.Min(pr1.Value.Y, pr2.Value.Y), pr1.Value.Z);
                        RightTop = new Point3d(Math.Max(pr1.Value.X, pr2.Value.X), Math.Max(pr1.Value.Y, pr2.Value.Y), pr2.Value.Z);

                        pl = new Autodesk.AutoCAD.DatabaseServices.Polyline();
                        // Vertices run lower-left, upper-left, upper-right, lower-right, and the
                        // polyline is then closed, so it bounds an area that can be tested with
                        // IsPointInside.
                        pl.AddVertexAt(0, new Point2d(LeftButtom.X, LeftButtom.Y), 0, 0, 0);
                        pl.AddVertexAt(1, new Point2d(LeftButtom.X, RightTop.Y), 0, 0, 0);
                        pl.AddVertexAt(2, new Point2d(RightTop.X, RightTop.Y), 0, 0, 0);
                        pl.AddVertexAt(3, new Point2d(RightTop.X, LeftButtom.Y), 0, 0, 0);
                        pl.Closed = true;
                    }
                }
                ta.Commit();
            }

            return pl;
        }
        /// <summary>
        /// Close Last dialog Form Window
        /// </summary>
        public static void CloseLastFormWindow()
        {
            using (Transaction ta = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
            {
                try
                {
                    // Opens the entity referenced by id for write and erases it; any failure is
                    // ignored and the transaction is still committed.
                    Autodesk.AutoCAD.DatabaseServices.Entity ent = id.GetObject(OpenMode.ForWrite) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    ent.Erase();
                    ent.Dispose();
                }
                catch
                {
                }
                ta.Commit();
            }
        }

        /// <summary>
        /// Returns the pipe slope in the form selected by the SlopeType setting and sets unit to
        /// match. The percent and per-mille forms use the absolute slope; e.g. 0.015 gives 1.5 with
        /// "%" or 15 with "‰".
        /// </summary>
        public static double GetSlope(Pipe oPipe, int anz, ref string unit)
        {
            unit = string.Empty;
            double dSlope = oPipe.Slope;
            switch (Properties.Settings.Default.SlopeType)
            {
                case SlopeType.Prozent:
                    unit = "%";
                    dSlope = Math.Abs(oPipe.Slope) * 100;
                    break;
                case SlopeType.Promille:
                    unit = "‰";
                    dSlope = Math.Abs(oPipe.Slope) * 1000;
                    break;
                case SlopeType.HoeheLaenge:
                    unit = "1:";
                    // Guards the division, so a near-zero slope gives 0 rather than an infinite
                    // ratio; e.g. 0.015 gives about 66.67, shown with "1:".
                    if (Math.Abs(oPipe.Slope) < 0.0000001)
                    {
                        dSlope = 0;
                    }
                    else
                    {
                        dSlope = 1 / Math.Abs(oPipe.Slope);
                    }
                    break;
                // Any other setting returns the raw signed slope with an empty unit.
                default:
                    break;
            }
            return dSlope;
        }
    }
}
