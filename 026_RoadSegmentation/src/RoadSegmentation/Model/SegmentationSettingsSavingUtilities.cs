/*
 * Stores a corridor's segmentation settings as one string in the corridor's extended data, and
 * reads them back as a sequence of settings, one for each '#'-separated part of that string.
 */
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices.XData;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using System.Collections.Generic;
using System.Linq;

namespace RoadSegmentation.Model
{
    public static class LinkCorridorSegmentation
    {
        public const string NamePSetSettings = "LinkCorridorSegmentation";
        public const string NameSettingKey = "Setting";
        public const string DescriptionPSet = "Segmentation settings for corridor solids.";

        public static void SaveSegmentationSettings(Setting setting)
        {
            // A setting without a corridor has nowhere to be stored, so nothing is written.
            if (setting.CorridorId.IsNull) { return; }
            
            using (Application.DocumentManager.CurrentDocument.LockDocument())
            {
                // The setting is serialized through SettingDictionary and written as an XData
                // string entry (type code 1000) under the application and key names above, while
                // the document lock is held.
                setting.CorridorId.AddOrUpdateXData(NamePSetSettings, NameSettingKey, new(1000, new SettingDictionary(setting).ToString()));
            }
        }

        public static IEnumerable<Setting> GetSegmentationSettings(ObjectId<Corridor> corridorId, Setting setting)
        {
            var settingstr = corridorId.GetXData<string>(NamePSetSettings, NameSettingKey);

            if (!string.IsNullOrEmpty(settingstr))
            {
                // The Select is deferred, so each part is parsed only when the result is
                // enumerated; GetNewSetting receives the caller's setting by reference.
                return settingstr
                    .Split('#')
                    .ToList()
                    .Select(x => SettingDictionary.GetNewSetting(ref setting, x));
            }
            else
            {
                return Enumerable.Empty<Setting>();
            }
        }
    }

    public class RegionName
    {
        public bool IsSelected { get; set; }
        public string Name { get; set; }
    }
}
