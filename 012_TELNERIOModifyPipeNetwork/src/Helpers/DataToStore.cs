

/*
 * Holds the values that identify an object made by the pipe network tool: corridor, network type,
 * volume, code, region, name, network name and settings name. It is built either from explicit
 * values or by reading the values back from an extension dictionary.
 */
namespace TELNERIO.ModifyPipeNetwork.Helpers
{
    public class DataToStore
    {
        public string Name { get; set; }
        public string CorridorName { get; set; }
        public NetworkType networkType { get; set; }

        public double Volume { get; set; }
        public string CodeName { get; set; }
        public string RegionName { get; set; }

        public string NetworkName { get; set; }
        public string SettingsName { get; set; }

        public DataToStore(string corridorName, NetworkType type, double volume, string code, string region, string name, string networkName, string settingsName)
        {
            CorridorName = corridorName;
            networkType = type;
            Volume = volume;
            CodeName = code;
            RegionName = region;
            Name = name;
            NetworkName = networkName;
            SettingsName = settingsName;
        }
        /// <summary>
        /// Reads each value by a fixed key; the keys must match the ones used when the data was
        /// written.
        /// </summary>
        public DataToStore(AutoCAD.Extensions.DatabaseServices.ExtensionDictionary extData)
        {
            CorridorName = extData.Get<string>("CorridorName");
            Volume = extData.Get<double>("Volume");
            CodeName = extData.Get<string>("CodeName");
            RegionName = extData.Get<string>("RegionName");
            Name = extData.Get<string>("Name");
            // The network type is stored as an integer and cast back to the enum.
            networkType = (NetworkType)(extData.Get<int>("networkType"));
            NetworkName = extData.Get<string>("NetworkName");
            SettingsName = extData.Get<string>("SettingsName");
        }
    }
}
