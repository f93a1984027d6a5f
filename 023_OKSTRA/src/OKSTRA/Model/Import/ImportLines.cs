/*
 * Imports checked line entries by drawing each linked OKSTRA line object as a polyline on the
 * entry's layer in the given block table record. The entry's layer choice is saved as a mapping
 * when the model asks for it. An object whose conversion throws is passed over, and the other
 * objects of the entry are still drawn.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.CivilHelper;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;
using System;


namespace OKSTRA.Model.Import
{
    public class ImportLines
    {
        public static void Execute(Transaction ta, ImportModel importModel, BlockTableRecord TableRecord)
        {
            foreach (var exLine in importModel.LinesToImport)
            {
                if (exLine.IsChecked)
                {
                    // The mapping is saved before drawing, so it is kept even if every object of
                    // the entry fails.
                    SaveToMappingDatabase(exLine, importModel);

                    foreach (var exfObject in exLine.LinkedLineObjects)
                    {
                        try
                        {
                            // GetPolyline receives the transaction and block table record and does
                            // the drawing.
                            Autodesk.AutoCAD.DatabaseServices.Entity line = GeometryConverter.GetPolyline(exfObject.Liniengeometrie, exLine.layerID, ta, TableRecord);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
            }
        }

        private static void SaveToMappingDatabase(ImportObject OkLine, ImportModel model)
        {
            if (model.IsSaveMapping)
            {
                // Line mappings keep only the subject name and the layer name; the last three
                // fields stay empty.
                MappingObject mObj = new MappingObject(OkLine.GetFachName(), OkLine.layerID.Object.Name, "", "", "");
                model.SelectedState.SaveSettingData(mObj, FachDataType.Line);
            }
        }
    }
}
