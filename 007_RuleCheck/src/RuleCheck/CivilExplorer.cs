/*
 * Static helpers for rule checks on Civil 3D drawings. Existence checks confirm that alignment,
 * profile and corridor ids are still in the working database, and that a profile belongs to an
 * alignment. A cross-slope reader turns the calculated links of the applied assembly at a station
 * into left and right slopes. Builders create a suffixed output file path and new text, line and
 * closed-rectangle entities without adding them to any database. The members share no state; each
 * one reads the working database or the active document when it is called.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System;
using System.Linq;

namespace RuleCheck
{
    public partial class CivilExplorer
    {
        #region Check
        /// <summary>
        /// Scans every alignment id in the working database, so the cost grows with the drawing. A
        /// null id returns false without scanning.
        /// </summary>
        public static bool IsAlignmentInDrawing(ObjectId<Alignment> alignment)
        {
            bool result = false;
            if (!alignment.IsNull)
            {
                result = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Alignment>()
                .Any(id => id == alignment);
            }

            return result;
        }
        /// <summary>
        /// Uses the same scan as the alignment check, over profile ids; the corridor check below
        /// repeats it for corridors.
        /// </summary>
        public static bool IsProfileInDrawing(ObjectId<Profile> profile)
        {
            bool result = false;
            if (!profile.IsNull)
            {
                result = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Profile>()
                .Any(id => id == profile);
            }
            return result;
        }
        public static bool IsCorridorInDrawing(ObjectId<Corridor> corridor)
        {
            bool result = false;
            if (!corridor.IsNull)
            {
                result = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<Corridor>()
                .Any(id => id == corridor);
            }
            return result;
        }
        /// <summary>
        /// Returns true when the profile's id is among the alignment's profile ids. A null
        /// alignment counts as a match, so a check without an alignment passes. A null profile with
        /// a non-null alignment gives false.
        /// </summary>
        public static bool IsProfileInAlignment(Alignment alignment, Profile profile)
        {
            bool result = false;
            if (alignment != null && profile != null)
            {

                var ids = alignment.GetProfileIds();
                foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId id in ids)
                {
                    if (id == profile.ObjectId)
                    {
                        result = true;
                        break;
                    }
                }
            }
            else if (alignment == null)
            {
                result = true;
            }
            return result;
        }
        #endregion

        #region GetSlopeAtStation

        /// <summary>
        /// Takes the applied assembly at Station and gets its links with code "Belag", falling back
        /// to "Pave" when none exist. Each pair of consecutive calculated points becomes (offset,
        /// elevation). The segment's midpoint offset picks the side: positive is right, negative is
        /// left, and exactly zero is ignored. Later segments overwrite earlier ones on the same
        /// side, so the result holds the last segment visited. Any exception returns whatever was
        /// filled in so far.
        /// </summary>
        public static Slope GetSlopeAtStation(Baseline baseline, double Station)
        {
            var result = new Slope();
            try
            {
                var aas = baseline.GetAppliedAssemblyAtStation(Station);
                CalculatedLinkCollection clc = null;
                clc = aas.GetLinksByCode("Belag");

                if (clc.Count == 0)
                {
                    clc = aas.GetLinksByCode("Pave");
                }
                if (clc.Count == 0)
                    return result;

                foreach (CalculatedLink link in clc)
                {
                    var cpc = link.CalculatedPoints;
                    for (int i = 0; i < cpc.Count - 1; i++)
                    {
                        var p1 = cpc[i].StationOffsetElevationToBaseline;
                        var p2 = cpc[i + 1].StationOffsetElevationToBaseline;

                        var pnt3da = new Point2d(p1.Y, p1.Z);
                        var pnt3db = new Point2d(p2.Y, p2.Z);
                        if ((pnt3da.X + pnt3db.X) / 2 > 0)
                        {
                            // Slope is rise over horizontal run in percent, rounded to two places.
                            // For example, (2, 100.00) to (5, 99.94) gives -0.06 / 3 * 100 = -2,
                            // and the distance is the segment length, about 3.0006.
                            result.SlopeRight = Math.Round(((pnt3db.Y - pnt3da.Y) / Math.Abs(pnt3db.X - pnt3da.X)) * 100, 2);
                            result.DistanceToRight = pnt3da.GetDistanceTo(pnt3db);

                        }
                        if ((pnt3da.X + pnt3db.X) / 2 < 0)
                        {
                            result.SlopeLeft = Math.Round(((pnt3db.Y - pnt3da.Y) / Math.Abs(pnt3db.X - pnt3da.X)) * 100, 2);
                            result.DistanceToLeft = pnt3da.GetDistanceTo(pnt3db);
                        }
                    }

                }


            }
            catch { }
            return result;
        }

        #endregion

        #region Helper Functions
        /// <summary>
        /// Asks the host to find the active document's file. If that throws, it uses the user's
        /// Documents folder joined with the document name, then inserts input before the extension.
        /// </summary>
        public static string GetFilePath(string input)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            var service = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.Current;
            string path = "";
            try
            {
                path = service.FindFile(doc.Name, doc.Database, Autodesk.AutoCAD.DatabaseServices.FindFileHint.Default);
            }
            catch
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + '\\' + doc.Name;
            }


            var namewithoutextension = System.IO.Path.GetFileNameWithoutExtension(path);
            // Only the file name is suffixed, so a folder containing the same text is kept. For
            // example, "C:\\Road\\Road.dwg" with "_check" becomes "C:\\Road\\Road_check.dwg".
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path), namewithoutextension + input + System.IO.Path.GetExtension(path));
        }

        /// <summary>
        /// Builds text with database defaults and the given height. "red", "green" and "blue" map
        /// to pure RGB colors, compared case-sensitively. A null, empty or whitespace color gives
        /// black, and any other value keeps the default color. Exceptions are swallowed, so the
        /// text may be only partly set.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.DBText GetTemporaryText(string text, Point3d Position, string color, double height)
        {
            Autodesk.AutoCAD.DatabaseServices.DBText newText = new Autodesk.AutoCAD.DatabaseServices.DBText();
            newText.SetDatabaseDefaults();
            newText.Height = height;
            try
            {
                newText.Position = Position;
                newText.TextString = text;
                if (color == "red")
                {
                    newText.Color = Color.FromRgb(255, 0, 0);
                }
                if (color == "green")
                {
                    newText.Color = Color.FromRgb(0, 255, 0);
                }
                if (color == "blue")
                {
                    newText.Color = Color.FromRgb(0, 0, 255);
                }

                if (string.IsNullOrWhiteSpace(color))
                {
                    newText.Color = Color.FromRgb(0, 0, 0);
                }

            }
            catch
            {
            }
            return newText;
        }
        /// <summary>
        /// Creates a line with the given endpoints and no database defaults applied. An exception
        /// leaves it partly set.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Line GetTemporaryLine(Point3d startPoint, Point3d endPoint)
        {
            Autodesk.AutoCAD.DatabaseServices.Line newLine = new Autodesk.AutoCAD.DatabaseServices.Line();


            try
            {
                newLine.StartPoint = startPoint;
                newLine.EndPoint = endPoint;
            }
            catch
            {
            }
            return newLine;
        }

        /// <summary>
        /// Adds the corners in the order top-left, top-right, bottom-right, bottom-left, with zero
        /// bulge and width. Closed then adds the segment from bottom-left back to top-left.
        /// </summary>
        public static Autodesk.AutoCAD.DatabaseServices.Polyline GetBoundaryAroundText(Point2d bottomLeft, Point2d bottomRight, Point2d topLeft, Point2d topRight)
        {
            Autodesk.AutoCAD.DatabaseServices.Polyline newpolyline = new Autodesk.AutoCAD.DatabaseServices.Polyline();
            try
            {
                newpolyline.AddVertexAt(0, topLeft, 0, 0, 0);
                newpolyline.AddVertexAt(1, topRight, 0, 0, 0);
                newpolyline.AddVertexAt(2, bottomRight, 0, 0, 0);
                newpolyline.AddVertexAt(3, bottomLeft, 0, 0, 0);
                newpolyline.Closed = true;
            }
            catch
            {
            }

            return newpolyline;
        }
        #endregion

    }
}
