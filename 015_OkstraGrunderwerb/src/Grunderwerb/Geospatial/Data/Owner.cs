using System.Linq;

namespace Grunderwerb.Geospatial.Data
{
    /// <summary>
    /// An owner (ALKIS person) of a parcel, read from the person class of the parcel layer's
    /// feature source, with the address the person-address relation gives it.
    /// </summary>
    public class Owner
    {
        public string FID { get; set; } // "FID"
        public string NACHNAMEODERFIRMA { get; set; } // "NACHNAMEODERFIRMA"
        public string VORNAME { get; set; } // "VORNAME"
        public AddressInfo Address { get; set; }

        /// <summary>
        /// "Vorname Nachname, Straße Hausnummer, PLZ Ort", leaving out what is empty.
        /// </summary>
        public override string ToString()
        {
            var name = string.Join(" ", new[] { VORNAME, NACHNAMEODERFIRMA }.Where(s => !string.IsNullOrEmpty(s)));
            if (Address is null)
                return name;
            var street = string.Join(" ", new[] { Address.STRASSE, Address.HAUSNUMMER }.Where(s => !string.IsNullOrEmpty(s)));
            var town = string.Join(" ", new[] { Address.POSTLEITZAHLPOSTZUSTELLUNG, Address.ORT_POST }.Where(s => !string.IsNullOrEmpty(s)));
            return string.Join(", ", new[] { name, street, town }.Where(s => !string.IsNullOrEmpty(s)));
        }
    }//class

    /// <summary>
    /// A name number of a land register sheet (ALKIS Namensnummer): it ties the sheet the
    /// Buchungsstelle is part of to the person it names.
    /// </summary>
    public class Namensnummer
    {
        public string FID { get; set; } // "FID"
        public string FID_ISTBESTANDTEILVON { get; set; } // "FID_ISTBESTANDTEILVON", the land register sheet
        public string FID_BENENNT { get; set; } // "FID_BENENNT", the person
    }//class

    /// <summary>
    /// The relation of a person to an address (ALKIS "hat").
    /// </summary>
    public class PersonAddressRelation
    {
        public string FID_PERSON { get; set; } // "FID_PERSON"
        public string FID_ANSCHRIFT { get; set; } // "FID_ANSCHRIFT"
    }//class
}
