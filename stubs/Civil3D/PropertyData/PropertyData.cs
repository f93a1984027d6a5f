// Stand-in for the AEC property data API (Autodesk.Aec.PropertyData.DatabaseServices): property set definitions
// (named lists of property names) kept in the database, and the property sets that attach their values to drawing
// objects.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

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
        private string _name = string.Empty;
        private string _description = string.Empty;
        private List<PropertyDefinition> _definitions = new List<PropertyDefinition>();
        public string Name { get => _name; set { AssertWriteEnabled(); _name = value; } }
        public string Description { get => _description; set { AssertWriteEnabled(); _description = value; } }
        public IList<PropertyDefinition> Definitions => _definitions;
        public void SetToStandard(Database db) { }
        public void SubSetDatabaseDefaults(Database db) { }
    }

    /// <summary>The definitions of a database, by name.</summary>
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

    /// <summary>The values of one definition's properties on one object (its owner).</summary>
    public class PropertySet : DBObject
    {
        private ObjectId _definition;
        private Dictionary<string, object> _values = new Dictionary<string, object>();
        public ObjectId PropertySetDefinition => _definition;
        private PropertySetDefinition Definition => (PropertySetDefinition)_definition.GetObject(OpenMode.ForRead);
        public int PropertyNameToId(string name) => Definition.Definitions.ToList().FindIndex(d => d.Name == name);
        public object GetAt(int id) => _values.TryGetValue(Definition.Definitions[id].Name, out var value) ? value : null;

        public void SetAt(int id, object value)
        {
            AssertWriteEnabled();
            _values[Definition.Definitions[id].Name] = value;
        }

        internal static PropertySet Create(ObjectId definition, Dictionary<string, object> values) => new PropertySet { _definition = definition, _values = values };
    }

    public static class PropertyDataServices
    {
        public static ObjectIdCollection GetPropertySets(DBObject dbObject) => CivilDb.Ids<PropertySet>(dbObject.Database, s => s.OwnerId == dbObject.ObjectId);

        /// <summary>Attaches an empty property set of the definition.</summary>
        public static void AddPropertySet(DBObject dbObject, ObjectId propertySetDefinitionId)
        {
            dbObject.AssertWriteEnabled();
            dbObject.Database.AddObject(PropertySet.Create(propertySetDefinitionId, new Dictionary<string, object>()), dbObject.ObjectId);
        }

        /// <summary>Attaches a property set of the named definition (made when missing) holding the given values.</summary>
        internal static void AttachValues(DBObject dbObject, string definitionName, params (string Name, object Value)[] values)
        {
            var db = dbObject.Database;
            var definition = CivilDb.All<PropertySetDefinition>(db).FirstOrDefault(d => d.Name == definitionName);
            if (definition == null)
            {
                definition = new PropertySetDefinition { Name = definitionName };
                CivilDb.Add(db, definition);
            }
            foreach (var value in values.Where(v => definition.Definitions.All(d => d.Name != v.Name)))
                definition.Definitions.Add(new PropertyDefinition { Name = value.Name });
            db.AddObject(PropertySet.Create(definition.ObjectId, values.ToDictionary(v => v.Name, v => v.Value)), dbObject.ObjectId);
        }
    }
}
