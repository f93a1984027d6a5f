// Stand-in for the Civil 3D / AEC .NET API (Autodesk.Aec.PropertyData.DatabaseServices): property sets.
// Definitions are named objects of the drawing; a property set is an object owned by the object it is attached to,
// holding one value per property of its definition.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Aec.PropertyData
{
    public enum DataType { Integer, Real, Text, TrueFalse, AutoIncrement, List, Graphic }
}

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public class PropertySet : DBObject
    {
        private ObjectId _definition;
        private List<object> _values = new List<object>();

        public ObjectId PropertySetDefinition => _definition;

        private PropertySetDefinition Definition => (PropertySetDefinition)_definition.GetObject(OpenMode.ForRead);

        /// <summary>The index of the property in the definition; throws for an unknown name.</summary>
        public int PropertyNameToId(string name)
        {
            int index = Definition.Definitions.FindIndex(d => d.Name == name);
            if (index < 0) throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.KeyNotFound, name);
            return index;
        }

        public object GetAt(int id) => id < _values.Count && _values[id] != null ? _values[id] : Definition.Definitions[id].DefaultData;

        public void SetAt(int id, object value)
        {
            AssertWriteEnabled();
            while (_values.Count <= id) _values.Add(null);
            _values[id] = value;
        }

        internal static PropertySet Create(ObjectId definition, ObjectId owner) => new PropertySet { _definition = definition, OwnerId = owner };
    }

    public class PropertySetDefinition : DBObject
    {
        private string _name = string.Empty;
        private string _description = string.Empty;
        private List<PropertyDefinition> _definitions = new List<PropertyDefinition>();

        public string Name { get => _name; internal set => _name = value; }
        public string Description { get => _description; set { AssertWriteEnabled(); _description = value; } }
        public List<PropertyDefinition> Definitions => _definitions;
        public void SetToStandard(Database db) { }
        public void SubSetDatabaseDefaults(Database db) { }
    }

    public class PropertyDefinition
    {
        public string Name { get; set; }
        public DataType DataType { get; set; }
        public object DefaultData { get; set; }
        public void SetToStandard(Database db) { }
        public void SubSetDatabaseDefaults(Database db) { }
    }

    public class DictionaryPropertySetDefinitions
    {
        private readonly Database _db;
        public DictionaryPropertySetDefinitions(Database db) { _db = db; }

        private PropertySetDefinition Find(string name)
            => _db.AllObjects.OfType<PropertySetDefinition>().FirstOrDefault(d => !d.IsErased && d.Name == name);

        public bool Has(string name, Transaction ta) => Find(name) != null;

        public ObjectId GetAt(string name) => Find(name)?.ObjectId ?? throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.KeyNotFound, name);

        public void AddNewRecord(string name, PropertySetDefinition definition)
        {
            definition.Name = name;
            _db.AddObject(definition, ObjectId.Null);
        }
    }

    public static class PropertyDataServices
    {
        public static ObjectIdCollection GetPropertySets(DBObject dbObject)
            => new ObjectIdCollection(dbObject.Database.AllObjects.OfType<PropertySet>().Where(p => !p.IsErased && p.OwnerId == dbObject.ObjectId).Select(p => p.ObjectId).ToArray());

        /// <summary>Attaches a property set of the definition to the object (the object must be open for write).</summary>
        public static void AddPropertySet(DBObject dbObject, ObjectId propertySetDefinitionId)
        {
            dbObject.AssertWriteEnabled();
            dbObject.Database.AddObject(PropertySet.Create(propertySetDefinitionId, dbObject.ObjectId), dbObject.ObjectId);
        }
    }
}
