// Stand-in for the Civil 3D / AEC .NET API (Autodesk.Aec.PropertyData.DatabaseServices): property set definitions kept
// in the database, and property sets attached to objects (a set names the object it is on and holds values by name).
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.Aec.PropertyData
{
    public enum DataType { Integer = 0, Real = 1, Text = 2, TrueFalse = 3 }
}

namespace Autodesk.Aec.Runtime
{
    internal static class RuntimeNamespace { }
}

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public class PropertyDefinition
    {
        public string Name { get; set; }
        public DataType DataType { get; set; }
        public object DefaultData { get; set; }
        public void SetToStandard(Database db) { }
        public void SubSetDatabaseDefaults(Database db) { }
    }

    public class PropertySetDefinition : DBObject
    {
        private string _name;
        private string _description;
        private List<PropertyDefinition> _definitions = new List<PropertyDefinition>();
        public string Name { get => _name; internal set => _name = value; }
        public string Description { get => _description; set { AssertWriteEnabled(); _description = value; } }
        public List<PropertyDefinition> Definitions => _definitions;
        public void SetToStandard(Database db) { }
        public void SubSetDatabaseDefaults(Database db) { }
    }

    public class DictionaryPropertySetDefinitions
    {
        private readonly Database _db;
        public DictionaryPropertySetDefinitions(Database db) { _db = db; }
        public ObjectIdCollection Records => CivilDb.Ids<PropertySetDefinition>(_db);
        public bool Has(string name, Transaction ta) => CivilDb.All<PropertySetDefinition>(_db).Any(d => d.Name == name);
        public void AddNewRecord(string name, PropertySetDefinition definition)
        {
            definition.Name = name;
            CivilDb.Add(_db, definition);
        }
    }

    public class PropertySet : DBObject
    {
        private ObjectId _definition;
        private ObjectId _object;
        private Dictionary<string, object> _values = new Dictionary<string, object>();
        public ObjectId PropertySetDefinition => _definition;
        internal ObjectId ObjectOn => _object;
        private List<PropertyDefinition> Definitions => ((PropertySetDefinition)_definition.GetObject(OpenMode.ForRead)).Definitions;

        public int PropertyNameToId(string name)
        {
            int id = Definitions.FindIndex(d => d.Name == name);
            if (id < 0) throw new Exception(ErrorStatus.KeyNotFound, name);
            return id;
        }

        public object GetAt(int id)
        {
            var definition = Definitions[id];
            return _values.TryGetValue(definition.Name, out var value) ? value : definition.DefaultData;
        }

        public void SetAt(int id, object value)
        {
            AssertWriteEnabled();
            _values[Definitions[id].Name] = value;
        }

        internal static PropertySet Create(ObjectId definition, ObjectId on) => new PropertySet { _definition = definition, _object = on };
    }

    public static class PropertyDataServices
    {
        public static ObjectIdCollection GetPropertySets(DBObject dbObject)
            => CivilDb.Ids<PropertySet>(dbObject.Database, s => s.ObjectOn == dbObject.ObjectId);

        public static void AddPropertySet(DBObject dbObject, ObjectId propertySetDefinitionId)
        {
            dbObject.AssertWriteEnabled();
            CivilDb.Add(dbObject.Database, PropertySet.Create(propertySetDefinitionId, dbObject.ObjectId));
        }
    }
}
