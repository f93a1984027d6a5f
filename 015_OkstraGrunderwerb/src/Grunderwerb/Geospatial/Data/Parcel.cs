namespace Grunderwerb.Geospatial.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.AutoCAD.Geometry;

    using AutoCAD.Extensions.DatabaseServices;

    using OSGeo.MapGuide;

    using Alignment = Autodesk.Civil.DatabaseServices.Alignment;

    /// <summary>
    /// A parcel (ALKIS Flurstück) of the parcel layer with the land acquisition parts the
    /// intersected layer holds for it, its owners and its land uses.
    /// </summary>
    public class Parcel
    {
        #region Geometry Information
        public double Area { get; set; }
        public Point3d Centroid { get; set; }
        public MgGeometry Geometry { get; set; }
        public Point3dCollection Boundary { get; set; }
        #endregion

        public string FID { get; set; }
        public string FLURSTUECKSKENNZEICHEN { get; set; }
        public string GEMARKUNG { get; set; }
        public string FLURNUMMER { get; set; }
        public string ZAEHLER { get; set; }
        public string NENNER { get; set; }
        public string AMTLICHEFLAECHE { get; set; }
        /// <summary>The Buchungsstelle the parcel is booked on.</summary>
        public string FID_ISTGEBUCHT { get; set; }

        public List<LaPart> LaParts { get; set; } = [];
        public List<Owner> Owners { get; set; } = [];
        public List<FSTNUTZUNG> FSTNUTZUNGs { get; set; } = [];

        /// <summary>The number of the parcel's label, and the numbers of its areas on it ("1.&lt;label&gt;.&lt;n&gt;").</summary>
        public string LabelID { get; set; }
        public string ToBeAcquiredID { get; set; }
        public string TemporarilyChargedID { get; set; }
        public string PermanentlyChargedID { get; set; }

        public double BauKmVon { get; set; }
        public double BauKmBis { get; set; }
        public bool HasBauKm { get; set; }

        public bool HasToBeAcquired => HasPart(LaPart.ToBeAcquired);
        public bool HasResidualLandAcquisition => HasPart(LaPart.ResidualLandAcquisition);
        public bool HasBackwardLandAcquisition => HasPart(LaPart.BackwardLandAcquisition);
        public bool HasTemporarilyCharged => HasPart(LaPart.TemporarilyCharged);
        public bool HasPermanentlyCharged => HasPart(LaPart.PermanentlyCharged);

        /// <summary>
        /// Reads the parcel's identifier and, with <paramref name="withParts"/>, takes the land
        /// acquisition parts that carry it.
        /// </summary>
        public Parcel(MgLayerBase intersectedLayer, MgFeatureReader featureReader, bool withParts, List<string> allProperties, IEnumerable<LaPart> laParts, bool isSaGis)
        {
            FLURSTUECKSKENNZEICHEN = Layers.ReadProperty(featureReader, Layers.GetPropertyName(allProperties, "flurstueckskennzeichen"));
            if (withParts && intersectedLayer is not null)
                LaParts = laParts.Where(p => p.FLURSTUECKSKENNZEICHEN == FLURSTUECKSKENNZEICHEN).ToList();
        }

        public void SetParcelProperties(MgFeatureReader featureReader, bool isSaGis, List<string> allProperties)
        {
            string Read(string name) => Layers.ReadProperty(featureReader, Layers.GetPropertyName(allProperties, name));
            FID = Read("fid");
            GEMARKUNG = Read("gemarkung");
            FLURNUMMER = Read("flurnummer");
            ZAEHLER = Read("zaehler");
            NENNER = Read("nenner");
            AMTLICHEFLAECHE = Read("amtlicheflaeche");
            FID_ISTGEBUCHT = Read("fid_istgebucht");
        }

        /// <summary>
        /// Follows the ALKIS ownership: the parcel's Buchungsstelle, the name numbers of its land
        /// register sheet, the persons they name and their addresses. SA-GIS data hold none.
        /// </summary>
        public void SetOwners(List<Buchungsstelle> buchungsstellen, List<Namensnummer> namensnummers, List<Owner> owners, List<AddressInfo> addressInfos, List<PersonAddressRelation> personAddressRelations, bool isSaGis)
        {
            Owners = [];
            if (isSaGis)
                return;
            var buchungsstelle = buchungsstellen.FirstOrDefault(b => b.FID == FID_ISTGEBUCHT);
            if (buchungsstelle is null)
                return;
            foreach (var nummer in namensnummers.Where(n => n.FID_ISTBESTANDTEILVON == buchungsstelle.FID_ISTBESTANDTEILVON))
            {
                var owner = owners.FirstOrDefault(o => o.FID == nummer.FID_BENENNT);
                if (owner is null)
                    continue;
                var relation = personAddressRelations.FirstOrDefault(r => r.FID_PERSON == owner.FID);
                owner.Address = addressInfos.FirstOrDefault(a => a.FID == relation?.FID_ANSCHRIFT);
                Owners.Add(owner);
            }
        }

        public void SetfSTNUTZUNGs(List<FSTNUTZUNG> fSTNUTZUNGs)
        {
            FSTNUTZUNGs = fSTNUTZUNGs.Where(f => f.Flurstueckskennzeichen == FLURSTUECKSKENNZEICHEN).ToList();
        }

        /// <summary>
        /// Stations the parcel on the main alignment: where its parts lie, or, without parts
        /// (or as a part itself), from its boundary.
        /// </summary>
        public void SetBauKm(ObjectId<Alignment> alignmentId, bool isPart)
        {
            var parts = LaParts.Where(p => p.HasBauKm).ToList();
            if (!isPart && parts.Count > 0)
            {
                HasBauKm = true;
                BauKmVon = parts.Min(p => p.BauKmVon);
                BauKmBis = parts.Max(p => p.BauKmBis);
                return;
            }
            var stations = Layers.GetStations(alignmentId, Boundary?.Cast<Point3d>());
            HasBauKm = stations.Count > 0;
            if (HasBauKm)
            {
                BauKmVon = stations.Min();
                BauKmBis = stations.Max();
            }
        }

        /// <summary>Area to be acquired, residual and backward acquisition included, in whole square metres.</summary>
        public double GetToBeAcquiredAreaWithResidualandBackwar()
            => PartArea(LaPart.ToBeAcquired, LaPart.ResidualLandAcquisition, LaPart.BackwardLandAcquisition);

        public double GetTemporarilyChargedArea() => PartArea(LaPart.TemporarilyCharged);

        public double GetpermanentlyChargedArea() => PartArea(LaPart.PermanentlyCharged);

        private bool HasPart(string kind) => LaParts.Any(p => p.GEW_ART == kind);

        private double PartArea(params string[] kinds)
            => Math.Round(LaParts.Where(p => kinds.Contains(p.GEW_ART)).Sum(p => p.Area), MidpointRounding.AwayFromZero);
    }//class
}
