// Stand-in for the Civil 3D / AEC .NET API (Autodesk.Aec.PropertyData.DatabaseServices): property sets.
// Definitions sit in a dictionary of the named objects dictionary, an object's property sets in its extension dictionary.
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.PropertyData
{
    public enum DataType { Integer = 0, Real = 1, TrueFalse = 2, Text = 3 }
}

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public class PropertySet : DBObject
    {
        public ObjectId PropertySetDefinition { get; internal set; }
        private Dictionary<int, object> _values = new Dictionary<int, object>();

        public int PropertyNameToId(string name)
        {
            var definition = (PropertySetDefinition)PropertySetDefinition.GetObject(OpenMode.ForRead);
            int i = definition.Definitions.FindIndex(d => d.Name == name);
            if (i < 0) throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.KeyNotFound, name);
            return i;
        }

        public object GetAt(int id) => _values.TryGetValue(id, out var v) ? v : null;

        public void SetAt(int id, object value)
        {
            AssertWriteEnabled();
            _values[id] = value;
        }
    }

    public class PropertyDefinition
    {
        public string Name { get; set; }
        public Autodesk.Aec.PropertyData.DataType DataType { get; set; }
        public object DefaultData { get; set; }
        public void SetToStandard(Database database) { }
        public void SubSetDatabaseDefaults(Database database) { }
    }

    public class PropertySetDefinition : DBObject
    {
        public string Name { get; internal set; }
        public string Description { get; set; }
        public List<PropertyDefinition> Definitions { get; } = new List<PropertyDefinition>();
        public void SetToStandard(Database database) { }
        public void SubSetDatabaseDefaults(Database database) { }
    }

    public class DictionaryPropertySetDefinitions
    {
        private const string Key = "AEC_PROPERTY_SET_DEFS";
        private readonly Database _database;

        public DictionaryPropertySetDefinitions(Database database) { _database = database; }

        private DBDictionary Dictionary(bool create)
        {
            var nod = (DBDictionary)_database.NamedObjectsDictionaryId.GetObject(OpenMode.ForRead);
            if (nod.Contains(Key)) return (DBDictionary)nod.GetAt(Key).GetObject(create ? OpenMode.ForWrite : OpenMode.ForRead);
            if (!create) return null;
            nod.UpgradeOpen();
            var dict = new DBDictionary();
            nod.SetAt(Key, dict);
            return dict;
        }

        public ObjectIdCollection Records
        {
            get
            {
                var ids = new ObjectIdCollection();
                var dict = Dictionary(false);
                if (dict != null) foreach (var entry in dict) ids.Add(entry.Value);
                return ids;
            }
        }

        public bool Has(string name, Transaction transaction) => Dictionary(false)?.Contains(name) == true;

        public ObjectId GetAt(string name) => Dictionary(false).GetAt(name);

        public void AddNewRecord(string name, DBObject record)
        {
            ((PropertySetDefinition)record).Name = name;
            Dictionary(true).SetAt(name, record);
        }
    }

    public static class PropertyDataServices
    {
        private const string Key = "AEC_PROPERTY_SETS";

        public static ObjectIdCollection GetPropertySets(DBObject dbObject)
        {
            var ids = new ObjectIdCollection();
            if (dbObject.ExtensionDictionary.IsNull) return ids;
            var ext = (DBDictionary)dbObject.ExtensionDictionary.GetObject(OpenMode.ForRead);
            if (!ext.Contains(Key)) return ids;
            foreach (var entry in (DBDictionary)ext.GetAt(Key).GetObject(OpenMode.ForRead)) ids.Add(entry.Value);
            return ids;
        }

        public static void AddPropertySet(DBObject dbObject, ObjectId propertySetDefinitionId)
        {
            dbObject.CreateExtensionDictionary();
            var ext = (DBDictionary)dbObject.ExtensionDictionary.GetObject(OpenMode.ForWrite);
            if (!ext.Contains(Key)) ext.SetAt(Key, new DBDictionary());
            var sets = (DBDictionary)ext.GetAt(Key).GetObject(OpenMode.ForWrite);
            var definition = (PropertySetDefinition)propertySetDefinitionId.GetObject(OpenMode.ForRead);
            sets.SetAt(definition.Name, new PropertySet { PropertySetDefinition = propertySetDefinitionId });
        }
    }
}
