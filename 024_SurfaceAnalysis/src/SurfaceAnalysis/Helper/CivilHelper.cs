/*
 * Copies elevation-analysis colours onto a Civil 3D surface and finds the folder of the active
 * drawing. Both colour routines open the target surface for write inside one transaction and walk
 * its elevation ranges. Each range gets the scheme of the first source range with exactly the same
 * minimum and maximum, or grey when none matches, and then the whole list is written back and
 * committed. SwapColors reads its source ranges from a second surface in the same drawing;
 * SwapColorsExternal takes them from a SurfaceData already captured, which is how ranges from
 * another drawing reach this one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using AutoCAD.Extensions.Civil;
using AutoCAD.Extensions.DatabaseServices;
using SurfaceAnalysis.Model;
using Autodesk.AutoCAD.Colors;
using Surface = Autodesk.Civil.DatabaseServices.Surface;

namespace SurfaceAnalysis.Helper
{
    public partial class CivilHelper
    {
        public static string GetDrawingPath()
        {
            var _acDoc = Application.DocumentManager.MdiActiveDocument;
            var _acDb = HostApplicationServices.Current;
            var dwg = "";

            try
            {
                // When FindFile throws, the path is built from the user's Documents folder and the
                // document name instead.
                dwg = _acDb.FindFile(_acDoc.Name, _acDoc.Database, FindFileHint.Default);
            }
            catch
            {
                dwg = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\" + _acDoc.Name;
            }
            // Only the folder part is returned, which the swap dialog uses as its starting
            // directory.
            dwg = Path.GetDirectoryName(dwg);
            return dwg;
        }

        public static void SwapColors(ObjectId mainSurfaceid, ObjectId secondarySurfaceid)
        {
            using var ta = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            {
                var mainSurfaceID = mainSurfaceid;
                var secondarySurfaceID = secondarySurfaceid;

                var mainSurface = (Surface)ta.GetObject(mainSurfaceID, OpenMode.ForRead);
                var secondarySurface = (Surface)ta.GetObject(secondarySurfaceID, OpenMode.ForWrite);

                // ToList materialises the source ranges once, so the search below reuses them for
                // every target range.
                var MainelevationData = mainSurface.Analysis.GetElevationData().ToList();
                var SecondaryelevationData = secondarySurface.Analysis.GetElevationData();

                var elvData = new List<SurfaceAnalysisElevationData>();
                foreach (var SecElvData in SecondaryelevationData)
                {
                    // Matching uses exact double equality, so the bounds must be identical; e.g. a
                    // target range 100–110 takes the colour of a source range 100–110 but not of
                    // one from 100 to 110.5.
                    var matchingColor =  MainelevationData.Where(ed =>
                                ed.MinimumElevation == SecElvData.MinimumElevation &&
                                ed.MaximumElevation == SecElvData.MaximumElevation)
                    .FirstOrDefault();

                    if(matchingColor != null)
                    {
                        SecElvData.Scheme = matchingColor.Scheme;
                        elvData.Add(SecElvData);
                    }
                    else {
                        // Unmatched ranges are still kept, in their original order, but coloured
                        // mid-grey (128,128,128).
                        SecElvData.Scheme = Color.FromRgb(128,128,128);
                        elvData.Add(SecElvData);
                    }
                }                
                // The elevation data is replaced as a whole array, and the change only lasts
                // because Commit follows; disposing an uncommitted transaction discards it.
                secondarySurface.Analysis.SetElevationData(elvData.ToArray());
                ta.Commit();
            }
        }

        public static void SwapColorsExternal(SurfaceData mainSurfacedata, ObjectId secondarySurfaceid)
        {
            using var ta = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction();
            {
                // Any exception skips Commit, so the transaction is disposed with no change
                // written, and the exception does not reach the caller.
                try
                {
                    var secondarySurface = (Surface)ta.GetObject(secondarySurfaceid, OpenMode.ForWrite);
                    var MainelevationData = mainSurfacedata.surfaceElevationData;
                    var SecondaryelevationData = secondarySurface.Analysis.GetElevationData();

                    var elvData = new List<SurfaceAnalysisElevationData>();
                    foreach (var SecElvData in SecondaryelevationData)
                    {
                        var matchingColor = MainelevationData.Where(ed =>
                                    ed.MinimumElevation == SecElvData.MinimumElevation &&
                                    ed.MaximumElevation == SecElvData.MaximumElevation)
                        .FirstOrDefault();

                        if (matchingColor != null)
                        {
                            SecElvData.Scheme = matchingColor.Scheme;
                            elvData.Add(SecElvData);
                        }
                        else
                        {
                            SecElvData.Scheme = Color.FromRgb(128, 128, 128);
                            elvData.Add(SecElvData);
                        }
                    }
                    secondarySurface.Analysis.SetElevationData(elvData.ToArray());
                    ta.Commit();
                }
                catch (Exception e ) { 
                
                }
                
            }
        }
    }

    /// <summary>
    /// Pairs a surface's name with its elevation ranges, so SwapColorsExternal can take its colours
    /// from it without opening that surface.
    /// </summary>
    public class SurfaceData
    {
        public string Name { get; set; } 
        public List<SurfaceAnalysisElevationData> surfaceElevationData { get; set; }
        public SurfaceData(string name, List<SurfaceAnalysisElevationData> elevationData) { 
            this.Name = name;
            this.surfaceElevationData = elevationData;
        }
    }
}
