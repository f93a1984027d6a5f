namespace OkstraExport
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Autodesk.AutoCAD.Geometry;
    using Autodesk.Gis.Map.Platform;

    using Grunderwerb.Geospatial.Data;

    using Oklabi.NET;
    using Oklabi.NET.Wrapper;
    using Oklabi.NET.Wrapper.AllgemeineGeometrieobjekte;

    using Oklabi_NET;

    using OKSTRA.Model.OklabiHelper;

    using OkstraExport.Helper;

    /// <summary>
    /// Writes the land acquisition parts of the parcels to an OKSTRA file in the constructor: each
    /// part an area object whose meaning is its kind of acquisition (GEW_ART), with the parcel it
    /// belongs to (source layer and identifier), its running number in the file, its number on the
    /// label and its area as
    /// communication objects; the file carries the chosen state's catalogue version.
    /// </summary>
    public class Create
    {
        public const string SchemaVersion = "2.022";
        public const string ParcelPropertyName = "Flurstueck";
        public const string IdPropertyName = "Nummer";
        public const string NumberPropertyName = "Grunderwerbsnummer";
        public const string AreaPropertyName = "Flaeche";

        public Create(BundesLand state, FileInfo file, IEnumerable<Parcel> parcels, AcMapLayer flurstueckLayer, bool isSaGis)
        {
            var db = new Oklabi.NET.Wrapper.Database(OkstraVersion.Parse(SchemaVersion), FblVersion.Erzeuge(Convert.ToInt16(state.VersionHigh), Convert.ToInt16(state.VersionLow), state.StateName));
            var now = DateTime.Now;
            var datum = Datum.Erzeuge(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, now.Millisecond);
            var source = (flurstueckLayer?.Name ?? "") + (isSaGis ? " (SA-GIS)" : " (ALKIS)");

            foreach (var parcel in parcels)
            {
                foreach (var part in parcel.LaParts)
                {
                    var area = new allgemeines_Flaechenobjekt
                    {
                        Flaechengeometrie = GetOkstraGeometry(part.Boundary),
                        fachliche_Bedeutung = part.GEW_ART,
                    };
                    db.Add(area);
                    AddInformation(db, area, ParcelPropertyName, source + ": " + parcel.FLURSTUECKSKENNZEICHEN, datum);
                    AddInformation(db, area, IdPropertyName, OkstraID.GetId().ToString(System.Globalization.CultureInfo.InvariantCulture), datum);
                    AddInformation(db, area, NumberPropertyName, GetNumber(parcel, part.GEW_ART), datum);
                    AddInformation(db, area, AreaPropertyName, Math.Round(part.Area, 2).ToString(System.Globalization.CultureInfo.InvariantCulture), datum);
                }
            }

            var metadaten = new Dictionary<eMetadaten, string> { { eMetadaten.ANWENDUNGSPROGRAMM, "Autodesk CIVIL 3D - Grunderwerb App" } };
            new ExportService(db.Datenbestand).Write(file, metadaten);
        }

        /// <summary>The number of the part's kind on the parcel's label; null when the parcel has no label.</summary>
        private static string GetNumber(Parcel parcel, string kind)
        {
            switch (kind)
            {
                case LaPart.TemporarilyCharged: return parcel.TemporarilyChargedID;
                case LaPart.PermanentlyCharged: return parcel.PermanentlyChargedID;
                default: return parcel.ToBeAcquiredID;
            }
        }

        /// <summary>A communication object on the target; an empty value adds none.</summary>
        private static void AddInformation(Oklabi.NET.Wrapper.Database db, OkstraObject target, string name, string value, Datum datum)
        {
            if (string.IsNullOrEmpty(value))
                return;
            var comm = new Kommunikationsobjekt { Beschreibung = name, Status = value, Datum = datum, Uhrzeit = datum, Sachbearbeiter = "Civil3D" };
            comm.zu_OKSTRA_Objekt.Add(target);
            db.Add(comm);
        }

        /// <summary>The boundary as the outer ring of an area.</summary>
        private static GeoFlaeche GetOkstraGeometry(Point3dCollection boundary)
        {
            var flaeche = GeoFlaeche.Erzeuge();
            var ring = GeoLinie.Erzeuge();
            foreach (Point3d point in boundary)
                ring.FuegeHinzu(GeoPunkt.Erzeuge(Koordinate.Erzeuge(point.X, point.Y, point.Z)));
            flaeche.FuegeHinzu(ring);
            return flaeche;
        }
    }
}
