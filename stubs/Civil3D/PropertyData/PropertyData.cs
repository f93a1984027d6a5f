// Stand-in for the Civil 3D / AEC .NET API (Autodesk.Aec.PropertyData.DatabaseServices): property sets.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.PropertyData
{
    public enum DataType { Integer, Real, RealNumber = Real, Text, TrueFalse, AutoIncrement, List, Graphic }
}

namespace Autodesk.Aec.Runtime
{
    internal static class RuntimeNamespace { }
}

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public class PropertySet : DBObject
    {
        private ObjectId _definition;
        private List<string> _names = new List<string>();
        private List<object> _values = new List<object>();

        internal PropertySet(PropertySetDefinition def)
        {
            _definition = def.ObjectId;
            foreach (var d in def.Definitions) { _names.Add(d.Name); _values.Add(d.DefaultData); }
        }

        public PropertySet() { }
        public ObjectId PropertySetDefinition => _definition;
        public int PropertyNameToId(string name) => _names.IndexOf(name);
        public object GetAt(int id) => _values[id];
        public void SetAt(int id, object value) { AssertWriteEnabled(); _values[id] = value; }
    }

    public class PropertyDefinition
    {
        public string Name { get; set; }
        public Autodesk.Aec.PropertyData.DataType DataType { get; set; }
        public object DefaultData { get; set; }
        /// <summary>
        /// This method is empty in the stub, so nothing is reset; the AEC API sets the definition
        /// to its standard values here.
        /// </summary>
        public void SetToStandard(Database db) { }
        public void SubSetDatabaseDefaults(Database db) { }
    }

    public partial class PropertySetDefinition : DBObject
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<PropertyDefinition> Definitions { get; set; } = new List<PropertyDefinition>();
        /// <summary>
        /// Both methods are empty in this stub, so the definition keeps whatever values it already
        /// holds; in the AEC API they set the standard values and the database defaults.
        /// </summary>
        public void SetToStandard(Database db) { }
        public void SubSetDatabaseDefaults(Database db) { }
    }

    /// <summary>The property set definitions: a dictionary under the named objects dictionary.</summary>
    public class DictionaryPropertySetDefinitions
    {
        private const string Key = "AEC_PROPERTY_SET_DEFS";
        private readonly Database _db;
        public DictionaryPropertySetDefinitions(Database db) { _db = db; }

        public ObjectIdCollection Records
        {
            get
            {
                var ids = new ObjectIdCollection();
                var dictionary = Dictionary(false);
                if (dictionary != null) foreach (var entry in dictionary) ids.Add(entry.Value);
                return ids;
            }
        }

        private DBDictionary Dictionary(bool create)
        {
            var nod = (DBDictionary)_db.NamedObjectsDictionaryId.GetObject(OpenMode.ForRead);
            if (nod.Contains(Key)) return (DBDictionary)nod.GetAt(Key).GetObject(create ? OpenMode.ForWrite : OpenMode.ForRead);
            if (!create) return null;
            nod.UpgradeOpen();
            var dict = new DBDictionary();
            nod.SetAt(Key, dict);
            return dict;
        }

        /// <summary>
        /// The transaction argument is ignored: the lookup opens the dictionary directly, and a
        /// null transaction is accepted.
        /// </summary>
        public bool Has(string name, Transaction tr) => Dictionary(false)?.Contains(name) == true;
        public ObjectId GetAt(string name) => Dictionary(false).GetAt(name);

        public void AddNewRecord(string name, DBObject obj)
        {
            if (obj is PropertySetDefinition def) def.Name = name;
            Dictionary(true).SetAt(name, obj);
        }
    }

    /// <summary>Property sets attached to an object sit in its extension dictionary.</summary>
    public static class PropertyDataServices
    {
        public static ObjectIdCollection GetPropertySets(DBObject obj)
        {
            var ids = new ObjectIdCollection();
            if (obj.ExtensionDictionary.IsNull) return ids;
            foreach (var e in (DBDictionary)obj.ExtensionDictionary.GetObject(OpenMode.ForRead))
                if (e.Value.GetObject(OpenMode.ForRead) is PropertySet) ids.Add(e.Value);
            return ids;
        }

        /// <summary>The object's property set of that definition; the null id when it has none.</summary>
        public static ObjectId GetPropertySet(DBObject obj, ObjectId propertySetDefinitionId)
        {
            foreach (ObjectId id in GetPropertySets(obj))
                if (((PropertySet)id.GetObject(OpenMode.ForRead)).PropertySetDefinition == propertySetDefinitionId) return id;
            return ObjectId.Null;
        }

        public static void RemovePropertySet(DBObject obj, ObjectId propertySetDefinitionId)
        {
            var id = GetPropertySet(obj, propertySetDefinitionId);
            if (id.IsNull) return;
            var dict = (DBDictionary)obj.ExtensionDictionary.GetObject(OpenMode.ForWrite);
            foreach (var entry in dict) if (entry.Value == id) { dict.Remove(entry.Key); break; }
            id.GetObject(OpenMode.ForWrite).Erase();
        }

        public static void AddPropertySet(DBObject obj, ObjectId propertySetDefinitionId)
        {
            var def = (PropertySetDefinition)propertySetDefinitionId.GetObject(OpenMode.ForRead);
            if (obj.ExtensionDictionary.IsNull) obj.CreateExtensionDictionary();
            var dict = (DBDictionary)obj.ExtensionDictionary.GetObject(OpenMode.ForWrite);
            if (!dict.Contains(def.Name)) dict.SetAt(def.Name, new PropertySet(def));
        }

        /// <summary>Attaches a property set of the named definition (made, or widened, as needed) holding the given values.</summary>
        internal static void AttachValues(DBObject dbObject, string definitionName, params (string Name, object Value)[] values)
        {
            var definitions = new DictionaryPropertySetDefinitions(dbObject.Database);
            PropertySetDefinition definition;
            if (definitions.Has(definitionName, null)) definition = (PropertySetDefinition)definitions.GetAt(definitionName).GetObject(OpenMode.ForWrite);
            else definitions.AddNewRecord(definitionName, definition = new PropertySetDefinition());
            foreach (var value in values.Where(v => definition.Definitions.All(d => d.Name != v.Name)))
                definition.Definitions.Add(new PropertyDefinition { Name = value.Name });
            AddPropertySet(dbObject, definition.ObjectId);
            var set = (PropertySet)((DBDictionary)dbObject.ExtensionDictionary.GetObject(OpenMode.ForRead)).GetAt(definitionName).GetObject(OpenMode.ForWrite);
            foreach (var value in values) set.SetAt(set.PropertyNameToId(value.Name), value.Value);
        }
    }
}
