/*
 * Reads COGO points, point styles, label styles and description keys from the active Civil 3D
 * document for the OKSTRA export and its mapping table. Point data goes out either as export
 * records or as mapping rows that are deduplicated by raw description. The style lookups match
 * names against a communication object's Status, or collect id-to-name pairs into dictionaries the
 * caller owns. Objects are opened read-only through the passed transaction, except in
 * GetPointCodeNameStyles, which opens them for write through the database's top transaction.
 */
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.Properties;
using OKSTRA.Model.SettingsDataBase;
using Oklabi.NET.Wrapper;
using AutoCAD.Extensions.UI.Utilities;

namespace OKSTRA.Model.CivilHelper;

public partial class PointsHelper
{
    public PointsHelper()
    {
    }

    /// <summary>
    /// Builds one export record per COGO point of the active document. The code name is the raw
    /// description, and the point number comes from the OKSTRA property or else the Civil number.
    /// </summary>
    public List<Export.ExportablePoint> GetCivilPoints(StateData selectedStateData, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
    {
        List<Export.ExportablePoint> ListOfPoints = new();
        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in CivilApplication.ActiveDocument.CogoPoints)
        {
            try
            {
                // An object that is not a CogoPoint yields null here, and the dereference on the
                // next line throws into the catch, so that item is skipped.
                var cogoPnt = ta.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as CogoPoint;
                Export.ExportablePoint export = new(item);
                export.CodeName = cogoPnt!.RawDescription;
                export.Description = cogoPnt.DescriptionFormat;
                export.Location = cogoPnt.Location;
                export.PointNumber = new PointNumberUDP().GetPointNumber(cogoPnt, ta);
                // The Fachbedeutung is chosen by matching the raw description against the selected
                // state data for points.
                export.Fachbedeutung = selectedStateData.GetFachbedeutungByComparer(export.CodeName, FachDataType.Point);

                export.LayerName = cogoPnt.Layer;
                export.MarkerRotation = cogoPnt.MarkerRotation;

                // A null style id leaves PointStyleName unset instead of failing the whole point.
                if (!cogoPnt.StyleId.IsNull)
                {
                    var style = (PointStyle)ta.GetObject(cogoPnt.StyleId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    export.PointStyleName = style.Name;
                }

                if (!cogoPnt.LabelStyleId.IsNull)
                {
                    var style = (LabelStyle)ta.GetObject(cogoPnt.LabelStyleId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                    export.PointLabelStyleName = style.Name;
                }
                ListOfPoints.Add(export);
            }
            catch
            {
                //Any problems the points should be skipped
            }
        }

        return ListOfPoints;
    }

    /// <summary>
    /// Appends to pointObjects in place, with one row per raw description. The first point found
    /// with a given code supplies the style names, the description and the layer. Codes already in
    /// the list before the call are left alone.
    /// </summary>
    public void GetCivilPointObjects(List<MappingObject> pointObjects, List<SettingData> allFachDatas, Autodesk.AutoCAD.DatabaseServices.Transaction ta)
    {
        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in CivilApplication.ActiveDocument.CogoPoints)
        {
            try
            {
                var cogoPnt = ta.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as CogoPoint;
                string codeName = cogoPnt!.RawDescription;
                // This check also sees rows added earlier in this loop, which is what deduplicates
                // points that share a code.
                if (!pointObjects.Any(mo => mo.Comparer == codeName))
                {
                    // Choice order: with no settings, an empty SettingData; otherwise the entry
                    // whose Comparer equals the code, else the one whose Description equals
                    // Settings.Default.Sonstiges, else the first entry. Example: code "X1" with no
                    // Comparer match, and a Sonstiges entry present, gets that entry's Name.
                    SettingData? setting = allFachDatas.Count <= 0
                        ? new SettingData()
                        : allFachDatas?.FirstOrDefault(f => f.Comparer == codeName)
                                     ?? allFachDatas?.FirstOrDefault(f => f.Description == Settings.Default.Sonstiges)
                                     ?? allFachDatas.First();

                    // Empty strings stand for a point without a style or a label style.
                    string pointStyleName = "";
                    if (!cogoPnt.StyleId.IsNull)
                    {
                        pointStyleName = ((PointStyle)ta.GetObject(cogoPnt.StyleId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)).Name;
                    }

                    string labelstyleName = "";
                    if (!cogoPnt.LabelStyleId.IsNull)
                    {
                        labelstyleName = ((LabelStyle)ta.GetObject(cogoPnt.LabelStyleId, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead)).Name;
                    }

                    pointObjects.Add(new MappingObject(allFachDatas.Select(d => d.Name).ToList(), //all Fachbedeutung items
                                                      codeName, //Zu mappendes Attribut in diesem Fall die Rohbeschreibung des Punktes
                                                      pointStyleName, //Punktbild der Punkt,
                                                      labelstyleName, //Beschriftung der Punktes
                                                      setting.Name, //Gefundene Fachbedeutung nach Mapping -> steht im inibestand
                                                      Properties.Resources.point.ToImageSource(),
                                                      cogoPnt.FullDescription,
                                                      cogoPnt.Layer
                                                      ));
                }
            }
            catch
            {
                //Any Problems the points should be skipped
            }
        }
    }

    /// <summary>
    /// Returns the id of the first point style whose name equals CommunicationObject.Status, and
    /// otherwise the first style of the drawing.
    /// </summary>
    public Autodesk.AutoCAD.DatabaseServices.ObjectId GetPointStyle(CivilDocument doc, Autodesk.AutoCAD.DatabaseServices.Transaction ta, Oklabi.NET.Wrapper.Kommunikationsobjekt CommunicationObject)
    {
        // A default ObjectId is null, which is how the IsNull test below knows that no match was
        // found.
        Autodesk.AutoCAD.DatabaseServices.ObjectId Id = new();
        Autodesk.Civil.DatabaseServices.Styles.PointStyleCollection allStyles = doc.Styles.PointStyles;
        try
        {
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in allStyles)
            {
                PointStyle pointStyle = (PointStyle)ta.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                if (pointStyle.Name == CommunicationObject.Status)
                {
                    Id = item;
                    break;
                }
            }
        }
        catch
        {
            //Any problems the zweiter if should returned
        }

        // Reached with a null id both when no name matched and when reading a style threw before a
        // match, since a match breaks out at once. First throws if the drawing has no point
        // styles.
        if (Id.IsNull)
        {
            Id = allStyles.First();
        }

        return Id;
    }

    /// <summary>
    /// Same lookup as GetPointStyle, carried out over the point label styles.
    /// </summary>
    public Autodesk.AutoCAD.DatabaseServices.ObjectId GetLabelStyle(CivilDocument doc, Autodesk.AutoCAD.DatabaseServices.Transaction ta, Oklabi.NET.Wrapper.Kommunikationsobjekt CommunicationObject)
    {
        Autodesk.AutoCAD.DatabaseServices.ObjectId Id = new();
        Autodesk.Civil.DatabaseServices.Styles.LabelStyleCollection allStyles = doc.Styles.LabelStyles.PointLabelStyles.LabelStyles;
        try
        {
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in allStyles)
            {
                LabelStyle labelStyle = (LabelStyle)ta.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                if (labelStyle.Name == CommunicationObject.Status)
                {
                    Id = item;
                    break;
                }
            }
        }
        catch
        {
            //Any problems the zweiter if should returned
        }

        // As in GetPointStyle, no match or an early exception falls back to the first point label
        // style.
        if (Id.IsNull)
        {
            Id = allStyles.First();
        }

        return Id;
    }

    /// <summary>
    /// Adds one id-to-name pair per point style to the caller's dictionary. An id already present
    /// makes Add throw, and the empty catch then ends the loop, keeping the pairs added so far and
    /// dropping the rest.
    /// </summary>
    public void GetPointNameStyles(CivilDocument doc, Autodesk.AutoCAD.DatabaseServices.Transaction ta, Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> Names)
    {
        try
        {
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in doc.Styles.PointStyles)
            {
                var pointStyle = (PointStyle)ta.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                Names.Add(item, pointStyle.Name);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Same as GetPointNameStyles, applied to the point label styles.
    /// </summary>
    public void GetLabelNameStyles(CivilDocument doc, Autodesk.AutoCAD.DatabaseServices.Transaction ta, Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> Names)
    {
        try
        {
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId item in doc.Styles.LabelStyles.PointLabelStyles.LabelStyles)
            {
                var labelStyle = (LabelStyle)ta.GetObject(item, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead);
                Names.Add(item, labelStyle.Name);
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Collects every point description key of the active drawing as "set name-code" with asterisks
    /// removed. Example: key "BA*" in set "Std" gives "Std-BA". There is no catch here, so a
    /// duplicate id or a failed open reaches the caller.
    /// </summary>
    public void GetPointCodeNameStyles(Dictionary<Autodesk.AutoCAD.DatabaseServices.ObjectId, string> Codes)
    {
        Autodesk.AutoCAD.DatabaseServices.ObjectId[] pointDescriptionKeySetIds = PointDescriptionKeySetCollection.GetPointDescriptionKeySets(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database);
        foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId pdksId in pointDescriptionKeySetIds)
        {
            // Opened through the database's top transaction, so the caller must have one started
            // on the active drawing.
            var pdks = (PointDescriptionKeySet)pdksId.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
            // Get the point description keys
            Autodesk.AutoCAD.DatabaseServices.ObjectId[] pdkIds = pdks.GetPointDescriptionKeyIds();
            foreach (Autodesk.AutoCAD.DatabaseServices.ObjectId pdkId in pdkIds)
            {
                var pdk = (PointDescriptionKey)pdkId.GetObject(Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite);
                Codes.Add(pdkId, $"{pdks.Name}-{pdk.Code.Replace("*", "")}");
            }
        }
    }
}
