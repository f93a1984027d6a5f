/*
 * Creates one TIN surface for each checked terrain model entry, built from its triangles and break
 * lines. The triangles are first drawn as 3D faces in the given block table record, and the
 * surface takes them in as a drawing-objects definition. Break lines are then added one by one,
 * each with a numbered description. The faces are erased only after that, so they exist while the
 * surface reads them, and afterwards only the surface remains in the drawing.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using System;
using System.Collections.Generic;
using System.Linq;


namespace OKSTRA.Model.Import
{
    public class ImportDGM
    {
        public static void Execute(Transaction ta, ImportModel importModel, BlockTableRecord TableRecord)
        {

            foreach (var exSurface in importModel.SurfacesToImport)
            {
                if (exSurface.IsChecked)
                {

                    // First throws InvalidOperationException when no terrain model has this
                    // Bezeichnung.
                    Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte.DGM Ak_DGM =
                        importModel.AllSurfaceObjects.First(s => s.Bezeichnung == exSurface.OkstraType);

                    ObjectIdCollection faceids = GeometryConverter.GetFaces(ta, TableRecord, Ak_DGM.hat_Dreiecke);


                    ObjectId SurfaceId = TinSurface.Create(exSurface.OkstraType, exSurface.Style1);
                    Autodesk.Civil.DatabaseServices.TinSurface surface = (Autodesk.Civil.DatabaseServices.TinSurface)SurfaceId.GetObject(OpenMode.ForWrite);

                    if (faceids != null)
                    {
                        // The surface name is passed as the description of this definition
                        // operation.
                        surface.DrawingObjectsDefinition.AddFrom3DFaces(faceids, true, surface.Name);
                    }

                    List<Autodesk.AutoCAD.Geometry.Point3dCollection> breaklinesPoints = GeometryConverter.GetBreakLines(Ak_DGM.hat_Bruchkante);

                    SurfaceDefinitionBreaklines surfaceBreaklines = surface.BreaklinesDefinition;

                    foreach (var breakline in breaklinesPoints)
                    {
                        // The arguments are mid-ordinate distance 1, maximum distance 10000,
                        // weeding distance 0.01 and weeding angle 1.
                        surfaceBreaklines.AddStandardBreaklines(breakline, 1, 10000, 0.01, 1);
                        // The newest breakline operation sits at index Count − 1, and its
                        // description records the running count. For example, the third breakline
                        // gets "Bruchkante gesetzt:3".
                        int valuePosition = surface.BreaklinesDefinition.Count;
                        if (valuePosition > 0)
                        {
                            surface.BreaklinesDefinition[valuePosition - 1].Description = "Bruchkante gesetzt:" + Convert.ToString(valuePosition);
                        }
                    }

                    if (faceids != null)
                    {
                        // Each temporary face is opened for write and erased, so only the surface
                        // holds the triangles.
                        foreach (ObjectId faceid in faceids)
                        {
                            Autodesk.AutoCAD.DatabaseServices.Entity entity = (Autodesk.AutoCAD.DatabaseServices.Entity)ta.GetObject(faceid, OpenMode.ForWrite);
                            entity.Erase();
                        }
                    }
                }
            }
        }
    }
}
