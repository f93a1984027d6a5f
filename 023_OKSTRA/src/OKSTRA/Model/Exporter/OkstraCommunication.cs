/*
 * Stores Civil 3D display properties such as layer, styles and hatch pattern on OKSTRA objects as
 * communication objects, and resolves them again. AddExtraInformation writes one
 * Kommunikationsobjekt per property, with the property name in Beschreibung and the value in
 * Status. The Get methods find that object by Beschreibung and delegate to helper classes, which
 * return an AutoCAD ObjectId or a pattern name.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Oklabi.NET.Wrapper;
using OKSTRA.Model.CivilHelper;
using System.Collections.Generic;
using System.Linq;
using Database = Oklabi.NET.Wrapper.Database;

namespace OKSTRA.Model.Exporter
{
    public class OkstraCommunication
    {
        public const string LayerPropertyName = "LayerName";
        public const string PointStylePropertyName = "PointStyle";
        public const string PointLabelStylePropertyName = "PointLableStyle";
        public const string HatchPatternPropertyName = "PatternName";
        public const string TextStylePropertyName = "TextStyle";
        public static void AddExtraInformation(Database db, OkstraObject InformationTobeAddedOn, string PropertyName, string Propertyvalue, Oklabi_NET.Datum dateTime)
        {
            // A null or empty value adds nothing, so properties without a value leave no
            // communication object.
            if (string.IsNullOrEmpty(Propertyvalue))
                return;
            var comm = new Kommunikationsobjekt()
            {
                Beschreibung = PropertyName,
                Status = Propertyvalue,
                Datum = dateTime,
                Uhrzeit = dateTime,
                Sachbearbeiter = "Civil3D"
            };

            comm.zu_OKSTRA_Objekt.Add(InformationTobeAddedOn);
            db.Add(comm);
        }
        public static ObjectId GetCivilInformationFromOkstraObject(HashSet<Kommunikationsobjekt> CommunicationObjects, string PropertyName)
        {
            // FirstOrDefault yields null when no object has this description, and that null is
            // passed on to the helper.
            var comm = CommunicationObjects.FirstOrDefault(k => k.Beschreibung == PropertyName);
            switch (PropertyName)
            {
                case LayerPropertyName:
                    return DrawingHelper.GetLayerIDFromCommunication(comm);
                case PointStylePropertyName:
                    return PointsHelper.GetPointStyleByName(comm);
                case PointLabelStylePropertyName:
                    return PointsHelper.GetPointLaybelStyleByName(comm);
                case TextStylePropertyName:
                    return TextHelper.GetTextStyleByName(comm);
            }
            // Any other name, including HatchPatternPropertyName, returns the default ObjectId.
            return new ObjectId();
        }
        public static string GetCivilInformationFromHatchObject(Kommunikationsobjekt CommunicationObject, string PropertyName)
        {
            if (PropertyName == HatchPatternPropertyName)
                return HatchesHelper.GetHatchPatternByName(CommunicationObject);
            // Names other than the hatch pattern give an empty string.
            return "";
        }


    }
}
