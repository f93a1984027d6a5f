/*
 * Base entry for one drawing object offered for export: its id, whether it is marked for export,
 * and an optional Fachbedeutung setting.
 */
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using OKSTRA.Model.SettingsDataBase;

namespace OKSTRA.Model.Export
{
    public class Exportable<T>(ObjectId<T> objectId)
        where T : DBObject
    {
        public bool Export { get; set; }
        public SettingData? Fachbedeutung { get; set; }
        public ObjectId<T> ObjectId { get; } = objectId;
    }
}
