namespace Grunderwerb.Geospatial;

using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil;
using Autodesk.Gis.Map.Platform;

using AutoCAD.Extensions.DatabaseServices;

using Grunderwerb.Geospatial.Data;

using OSGeo.MapGuide;

using Alignment = Autodesk.Civil.DatabaseServices.Alignment;

/// <summary>
/// Reads the map layers of the current Map 3D map and the ALKIS feature classes beside the parcel
/// layer (land uses, Buchungsstellen, name numbers, persons, addresses).
/// </summary>
public static class Layers
{
    /// <summary>ALKIS object types start with this prefix, e.g. "AX_Flurstueck".</summary>
    private const string AlkisPrefix = "AX_";

    /// <summary>
    /// True for a layer of an ALKIS feature class, false for other (SA-GIS) parcel data, null
    /// without a layer.
    /// </summary>
    public static bool? IsALKIS(MgLayerBase layer)
    {
        if (layer is null)
            return null;
        var className = layer.GetFeatureClassName() ?? "";
        return className.Substring(className.IndexOf(':') + 1).StartsWith(AlkisPrefix, StringComparison.OrdinalIgnoreCase);
    }

    public static IEnumerable<AcMapLayer> GetAllMapLayers()
        => AcMapMap.GetCurrentMap().GetLayers().OfType<AcMapLayer>().ToList();

    /// <summary>The map layer of that name, whatever its case; null if the map has none.</summary>
    public static AcMapLayer GetLayerByName(string name)
        => GetAllMapLayers().FirstOrDefault(l => string.Equals(l.Name, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>The property's value as text; empty when the property is missing or null.</summary>
    public static string ReadProperty(MgFeatureReader featureReader, string propertyName)
    {
        if (string.IsNullOrEmpty(propertyName) || featureReader.IsNull(propertyName))
            return "";
        return featureReader.GetString(propertyName);
    }

    /// <summary>The class's name for a property, matched without regard to case; null if it has none.</summary>
    public static string GetPropertyName(List<string> allProperties, string name)
        => allProperties.FirstOrDefault(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase));

    /// <summary>The land use kinds (key table "NUTZUNGART": SCHLUESSEL, BEZEICHNUNG) of the parcel layer's source.</summary>
    public static List<Nutzungart> GetNutzungarts(MgLayerBase flurstueckLayer, bool isSaGis)
        => ReadClass(flurstueckLayer, "NUTZUNGART", (r, p) => new Nutzungart(Read(r, p, "schluessel"), Read(r, p, "bezeichnung")))
            .Where(n => !string.IsNullOrEmpty(n.ShortValue)).ToList();

    /// <summary>The land uses of the map layer "FSTNUTZUNG"; none when the map has no such layer.</summary>
    public static List<FSTNUTZUNG> GetListOFFSTNUTZUNG(double arcInterval, List<Nutzungart> nutzungarts, bool isSaGis)
    {
        var layer = GetLayerByName("fstnutzung");
        if (layer is null)
            return [];
        var agfReader = new MgAgfReaderWriter();
        return ReadClass(layer, layer.GetFeatureClassName(),
            (r, p) => new FSTNUTZUNG(agfReader.Read(r.GetGeometry(layer.GetFeatureGeometryName())), arcInterval, r, nutzungarts, p));
    }

    public static List<Buchungsstelle> GetListOFBuchungsstelle(MgLayerBase flurstueckLayer, bool isSaGis)
        => isSaGis ? [] : ReadClass(flurstueckLayer, "AX_Buchungsstelle",
            (r, p) => new Buchungsstelle { FID = Read(r, p, "fid"), FID_ISTBESTANDTEILVON = Read(r, p, "fid_istbestandteilvon") });

    public static List<Namensnummer> GetListOfNamensnummer(MgLayerBase flurstueckLayer, bool isSaGis)
        => isSaGis ? [] : ReadClass(flurstueckLayer, "AX_Namensnummer",
            (r, p) => new Namensnummer { FID = Read(r, p, "fid"), FID_ISTBESTANDTEILVON = Read(r, p, "fid_istbestandteilvon"), FID_BENENNT = Read(r, p, "fid_benennt") });

    public static List<PersonAddressRelation> GetListOfPersonAddressr(MgLayerBase flurstueckLayer, bool isSaGis)
        => isSaGis ? [] : ReadClass(flurstueckLayer, "AX_Person_hat",
            (r, p) => new PersonAddressRelation { FID_PERSON = Read(r, p, "fid_person"), FID_ANSCHRIFT = Read(r, p, "fid_anschrift") });

    public static List<Owner> GetListOfOwners(MgLayerBase flurstueckLayer, bool isSaGis)
        => isSaGis ? [] : ReadClass(flurstueckLayer, "AX_Person",
            (r, p) => new Owner { FID = Read(r, p, "fid"), NACHNAMEODERFIRMA = Read(r, p, "nachnameoderfirma"), VORNAME = Read(r, p, "vorname") });

    public static List<AddressInfo> GetListOfAddress(MgLayerBase flurstueckLayer, bool isSaGis)
        => isSaGis ? [] : ReadClass(flurstueckLayer, "AX_Anschrift",
            (r, p) => new AddressInfo
            {
                FID = Read(r, p, "fid"),
                BESTIMMUNGSLAND = Read(r, p, "bestimmungsland"),
                HAUSNUMMER = Read(r, p, "hausnummer"),
                ORT_POST = Read(r, p, "ort_post"),
                POSTLEITZAHLPOSTZUSTELLUNG = Read(r, p, "postleitzahlpostzustellung"),
                STRASSE = Read(r, p, "strasse"),
            });

    /// <summary>
    /// The stations of the points on the main alignment; points beside its ends are left out,
    /// and without an alignment there are none.
    /// </summary>
    internal static List<double> GetStations(ObjectId<Alignment> alignmentId, IEnumerable<Point3d> points)
    {
        var stations = new List<double>();
        if (alignmentId.IsNull || points is null)
            return stations;
        var alignment = alignmentId.Object;
        foreach (var point in points)
        {
            double station = 0, offset = 0;
            try
            {
                alignment.StationOffset(point.X, point.Y, ref station, ref offset);
                stations.Add(station);
            }
            catch (PointNotOnEntityException) { }
        }
        return stations;
    }

    private static string Read(MgFeatureReader reader, List<string> properties, string name)
        => ReadProperty(reader, GetPropertyName(properties, name));

    /// <summary>
    /// Every row of a feature class in the layer's feature source; a class name without a
    /// schema gets the layer's ("ALKIS:AX_Person"). A source without the class gives none.
    /// </summary>
    private static List<T> ReadClass<T>(MgLayerBase layer, string className, Func<MgFeatureReader, List<string>, T> create)
    {
        var result = new List<T>();
        if (layer is null)
            return result;
        var layerClass = layer.GetFeatureClassName() ?? "";
        if (!className.Contains(':') && layerClass.Contains(':'))
            className = layerClass.Substring(0, layerClass.IndexOf(':') + 1) + className;
        var featureService = (MgFeatureService)AcMapServiceFactory.GetService(MgServiceType.FeatureService);
        MgFeatureReader reader;
        try
        {
            reader = featureService.SelectFeatures(new MgResourceIdentifier(layer.GetFeatureSourceId()), className, new MgFeatureQueryOptions());
        }
        catch (ArgumentException)
        {
            return result;
        }
        var properties = reader.GetClassDefinition().GetProperties().Select(p => p.Name).ToList();
        while (reader.ReadNext())
            result.Add(create(reader, properties));
        reader.Close();
        return result;
    }
}
