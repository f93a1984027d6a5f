namespace Grunderwerb.Geospatial.Data
{
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.AutoCAD.Geometry;

    using AutoCAD.Extensions.DatabaseServices;

    using OSGeo.MapGuide;

    using Alignment = Autodesk.Civil.DatabaseServices.Alignment;

    /// <summary>
    /// One part of a parcel that the road needs (land acquisition part): a polygon of the
    /// intersected layer, carrying the parcel's identifier and the kind of acquisition.
    /// </summary>
    public class LaPart
    {
        /// <summary>Kind of acquisition (GEW_ART): acquisition.</summary>
        public const string ToBeAcquired = "E";
        /// <summary>Acquisition of the remaining land.</summary>
        public const string ResidualLandAcquisition = "RE";
        /// <summary>Acquisition back (land given back to the road).</summary>
        public const string BackwardLandAcquisition = "RU";
        /// <summary>Land used while building (temporarily charged).</summary>
        public const string TemporarilyCharged = "V";
        /// <summary>Land permanently charged (easement).</summary>
        public const string PermanentlyCharged = "B";

        #region Geometry Information
        public double Area { get; set; }
        public Point3d Centroid { get; set; }
        public MgGeometry Geometry { get; set; }
        public Point3dCollection Boundary { get; set; }
        #endregion

        public string FID { get; set; }
        public string FLURSTUECKSKENNZEICHEN { get; set; }
        public string GEW_ART { get; set; }

        /// <summary>The stations of the main alignment the part lies between.</summary>
        public double BauKmVon { get; set; }
        public double BauKmBis { get; set; }
        public bool HasBauKm { get; set; }

        public void SetPartAttributes(MgFeatureReader featureReader, List<string> allProperties)
        {
            FID = Layers.ReadProperty(featureReader, Layers.GetPropertyName(allProperties, "fid"));
            FLURSTUECKSKENNZEICHEN = Layers.ReadProperty(featureReader, Layers.GetPropertyName(allProperties, "flurstueckskennzeichen"));
            GEW_ART = Layers.ReadProperty(featureReader, Layers.GetPropertyName(allProperties, "gew_art")).Trim().ToUpperInvariant();
        }

        /// <summary>
        /// Stations the part on the main alignment: from the first to the last station of its
        /// boundary points (isPart), else at its centroid.
        /// </summary>
        public void SetBauKm(ObjectId<Alignment> alignmentId, bool isPart)
        {
            var points = isPart ? Boundary?.Cast<Point3d>() : new[] { Centroid };
            var stations = Layers.GetStations(alignmentId, points);
            HasBauKm = stations.Count > 0;
            if (HasBauKm)
            {
                BauKmVon = stations.Min();
                BauKmBis = stations.Max();
            }
        }
    }//class
}
