using AutoCAD.Extensions.UI.Utilities;
using OKSTRA.Model.Export;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.SettingsDataBase;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Windows.Data;

namespace OKSTRA.Model.CivilHelper;
/// <summary>
/// Builds layer mapping rows for line-like drawing objects.
/// </summary>
public partial class LinesHelper
{
    /// <summary>
    /// Alle Zeichnungslayer werden ausgelesen und erhalten einen Fachparameter. Damit kann der Anwender die Legenden etc. zuweisen, die er im Export benötigt.
    /// </summary>
    /// <param name="ta">Transaktion</param>
    /// <param name="curveId">BETROFFENE ZEICNHUNGLAYER</param>
    /// <param name="ListofExportableLines"> Liste der zu exportierenden Linien</param>
    /// <param name="allFachDatas">Datenbank in der alle Settings liegen</param>
    private static void CreateMapppingObject(Transaction ta, ObjectId curveId, List<MappingObject> ListofExportableLines, List<SettingData> allFachDatas)
    {
        try
        {
            // The cast to Curve throws for objects that are not curves; the empty catch then skips
            // that object without a row.
            Entity ent = (Entity)ta.GetObject(curveId, OpenMode.ForRead);
            Curve entline = (Curve)ent;

            // Adds one row per layer only; objects on a layer that is already listed add nothing.
            if (!ListofExportableLines.Any(d => d.Comparer == entline.Layer))
            {
                // Uses the same fallback order as for hatches: layer match, then the Sonstiges
                // entry, then the first entry, or an empty SettingData when no settings exist.
                SettingData fachDate = allFachDatas.Count > 0 ? allFachDatas?.Where(f => f.Comparer == entline.Layer).FirstOrDefault() ?? allFachDatas?.Where(f => f.Description == Properties.Settings.Default.Sonstiges).FirstOrDefault() ?? allFachDatas?.First() : new SettingData();

                MappingObject item = new MappingObject(allFachDatas.Select(d => d.Name).ToList(), entline.Layer, "", "", fachDate.Name, Properties.Resources.LineImg.ToImageSource(), "", "");
                ListofExportableLines.Add(item);
            }
        }
        catch { }
    }
}
