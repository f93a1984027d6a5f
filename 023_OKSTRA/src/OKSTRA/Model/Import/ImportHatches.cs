/*
 * Imports checked area entries as AutoCAD hatches and, when requested, saves each entry's layer
 * and pattern as a mapping. For each linked area object, a hatch is appended to the block table
 * record and then given its pattern, scale 10, associativity and layer. Each boundary ring of the
 * area geometry becomes a polyline in the database and is appended to the hatch as a loop. The
 * hatch elevation comes from the Z value of the first segment's start point. An exception ends
 * work on that object, and the loop moves on to the next one.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using System;
using System.Collections.Generic;
using System.Linq;


namespace OKSTRA.Model.Import
{
    public class ImportHatches
    {
        public static void Execute(Transaction ta, ImportModel importModel, BlockTableRecord TableRecord)
        {
            foreach (var exHatch in importModel.HatchesToImport)
            {
                if (exHatch.IsChecked)
                {
                    // The mapping is saved once per checked entry before any of its objects are
                    // drawn, so it is kept even if drawing fails later.
                    SaveToMappingDatabase(exHatch, importModel);

                    foreach (var exfObject in exHatch.LinkedHacthObjects)
                    {
                        Hatch hatch = new Hatch();
                        hatch.SetDatabaseDefaults();
                        // The hatch is added to the database before loops are appended, because an
                        // associative hatch refers to its boundary objects by ObjectId.
                        TableRecord.AppendEntity(hatch);
                        ta.AddNewlyCreatedDBObject(hatch, true);

                        try
                        {
                            hatch.SetHatchPattern(HatchPatternType.PreDefined, exHatch.Style);
                            hatch.PatternScale = 10;
                            hatch.Associative = true;
                            hatch.LayerId = exHatch.layerID;

                            List<List<OkstraSegments>> flaeche = GeometryConverter.GethatchSegments(exfObject.Flaechengeometrie);
                            foreach (var edge in flaeche)
                            {
                                Autodesk.AutoCAD.DatabaseServices.Polyline pline = GeometryConverter.GetLoop(edge);
                                // The loop polyline is made database-resident as well, since the
                                // hatch loop refers to it by ObjectId.
                                pline.SetDatabaseDefaults();
                                TableRecord.AppendEntity(pline);
                                ta.AddNewlyCreatedDBObject(pline, true);

                                hatch.AppendLoop(HatchLoopTypes.Default, new ObjectIdCollection() { pline.ObjectId });
                                // The hatch is re-evaluated after each loop, so its fill reflects
                                // every loop added so far.
                                hatch.EvaluateHatch(true);
                            }
                            hatch.Elevation = flaeche.FirstOrDefault().FirstOrDefault().StartPoint.Z;

                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
            }
        }

        private static void SaveToMappingDatabase(ImportObject exHatch, ImportModel model)
        {
            if (model.IsSaveMapping)
            {
                // Stores the subject name, the layer name and the pattern name; the last two
                // fields stay empty for hatches.
                MappingObject mObj = new MappingObject(exHatch.GetFachName(), exHatch.layerID.Object.Name, exHatch.Style, "", "");
                model.SelectedState.SaveSettingData(mObj, FachDataType.Hatch);
            }
        }
    }
}
