using OKSTRA.Model.Mapper;
using OKSTRA.Model.OklabiHelper;
using OKSTRA.Model.Properties;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace OKSTRA.Model.SettingsDataBase
{
    /// <summary>A state's catalogue of technical meanings in one version, with their mappings.</summary>
    public class StateData
    {
        public int Id { get; set; }
        /// <summary>"State High.Low", as the state lists show it.</summary>
        public string Name { get; set; } = "";
        public string StateName { get; set; } = "";
        public int VersionHigh { get; set; }
        public int VersionLow { get; set; }
        public List<SettingData> FachData { get; set; } = new List<SettingData>();

        [NotMapped] public List<SettingData> PointData { get; private set; } = new List<SettingData>();
        [NotMapped] public List<SettingData> LineData { get; private set; } = new List<SettingData>();
        [NotMapped] public List<SettingData> HatchData { get; private set; } = new List<SettingData>();
        [NotMapped] public List<SettingData> TextData { get; private set; } = new List<SettingData>();

        /// <summary>Takes the state's meanings and sorts them into the lists per kind.</summary>
        public void UpdateData(List<SettingData> fachData)
        {
            FachData = fachData;
            PointData = Of(FachDataType.Point);
            LineData = Of(FachDataType.Line);
            HatchData = Of(FachDataType.Hatch);
            TextData = Of(FachDataType.Text);
        }

        private List<SettingData> Of(FachDataType type) => FachData.Where(f => f.DataType == type).OrderBy(f => f.Description).ToList();

        /// <summary>The setting of a meaning; else the "Sonstiges" one of that kind, else the first, else an empty one.</summary>
        public SettingData GetSettingDataByFach(string fachbedeutung, FachDataType type)
            => Find(type, f => f.Fachbedeutung == fachbedeutung);

        /// <summary>The setting whose comparer (layer, point code) is the given one; else as <see cref="GetSettingDataByFach"/>.</summary>
        public SettingData GetFachbedeutungByComparer(string comparer, FachDataType type)
            => Find(type, f => f.Comparer == comparer);

        private SettingData Find(FachDataType type, System.Func<SettingData, bool> match)
        {
            var all = FachData.Where(f => f.DataType == type).ToList();
            return all.FirstOrDefault(match)
                ?? all.FirstOrDefault(f => f.Description == Settings.Default.Sonstiges)
                ?? all.FirstOrDefault()
                ?? new SettingData();
        }

        /// <summary>Stores a mapping on the meaning it names (saved with the settings database's SaveChanges).</summary>
        public void SaveSettingData(MappingObject mapping, FachDataType type)
        {
            var data = FachData.FirstOrDefault(f => f.DataType == type && (f.Name == mapping.SelectedFachData || f.Fachbedeutung == mapping.SelectedFachData));
            if (data == null)
                return;
            data.Comparer = mapping.Comparer ?? "";
            data.Value1 = mapping.Value1 ?? "";
            data.Value2 = mapping.Value2 ?? "";
            // Points hand their layer on as the fourth value.
            data.Value3 = (string.IsNullOrEmpty(mapping.Value3) ? mapping.Value4 : mapping.Value3) ?? "";
        }

        public override string ToString() => Name;
    }
}
