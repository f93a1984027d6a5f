using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Extensions.DatabaseServices;
using System.ComponentModel.DataAnnotations;

namespace ModifyPressurePipeNetwork.Helpers
{
    // Hier definieren wir Xdata ExtensionDataHelper. extensionDatat und dataToStore helfen bei
    // Abfrage und Setzen des daten.
    public partial class ExtensionDataHelper
    {
        // Hier den Namen des Schlüssels definieren
        private const string ExtensionName = "ModifyPressurePipeNetwork";
        // Datenstruktur für den Schlüssel definieren
        public static DataToStore GetExtensionData(ObjectId Id)
        {
            try
            {
                using (var ta = Id.Database.TransactionManager.StartTransaction())
                {
                    // Returns only when the extension dictionary exists and every key reads; any
                    // failure yields null.
                    return new DataToStore(ExtensionDictionary.Get(Id, ExtensionName, OpenMode.ForRead));
                }
            }
            catch
            {
                // Wenn kein Schlüssel verfügbar ist null zurückgeben
                return null;
            }
        }
    }

    public class DataToStore
    {
        public string CorridorName { get; set; }
        public double Volume { get; set; }
        public string CodeName { get; set; }
    public string RegionName { get; set; }
    public string NetworkName { get; set; }
    public DataToStore(string corridorName, double volume, string code, string region, string networkName)
        {
            this.CorridorName = corridorName;
            this.Volume = volume;
            this.CodeName = code;
      this.RegionName = region;
      this.NetworkName = networkName;
    }
        public DataToStore(ExtensionDictionary extData)
        {
            // All five keys must be present, otherwise the constructor throws and GetExtensionData
            // returns null.
            this.CorridorName = extData.Get<string>("CorridorName");
            this.Volume = extData.Get<double>("Volume");
            this.CodeName = extData.Get<string>("CodeName");
      this.RegionName = extData.Get<string>("RegionName");
      this.NetworkName = extData.Get<string>("NetworkName");
    }
    // NEUE METHODE ZUM AN DAS GEGEBENE OBJEKT ANHÄNGEN
    public void AddToObject(ObjectId Id)
        {
            // Writes through ExtensionDataHelper under the same key name that GetExtensionData
            // reads.
            ExtensionDataHelper.AddData(Id, this);
        }
    }
}
