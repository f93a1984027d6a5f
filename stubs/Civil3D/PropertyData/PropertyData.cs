// Stand-in for the AEC property data API (Autodesk.Aec.PropertyData.DatabaseServices): property set definitions
// (named lists of property names) and the property sets that attach their values to drawing objects.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Aec.PropertyData
{
    public enum DataType { Integer = 0, Real = 1, TrueFalse = 2, Text = 3 }
}

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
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
        private string _name = string.Empty;
        private List<PropertyDefinition> _definitions = new List<PropertyDefinition>();
        public string Name { get => _name; set { AssertWriteEnabled(); _name = value; } }
        public IList<PropertyDefinition> Definitions => _definitions;
        public string Description { get; set; }
        public void SetToStandard(Database database) { }
        public void SubSetDatabaseDefaults(Database database) { }
    }

    /// <summary>The drawing's property set definitions, by name.</summary>
    public class DictionaryPropertySetDefinitions
    {
        private readonly Database _database;
        public DictionaryPropertySetDefinitions(Database database) { _database = database; }
        public ObjectIdCollection Records => CivilDb.Ids<PropertySetDefinition>(_database);
        public bool Has(string name, Transaction transaction) => CivilDb.All<PropertySetDefinition>(_database).Any(d => d.Name == name);
        public ObjectId GetAt(string name) => CivilDb.All<PropertySetDefinition>(_database).First(d => d.Name == name).ObjectId;

        public void AddNewRecord(string name, DBObject record)
        {
            ((PropertySetDefinition)record).Name = name;
            CivilDb.Add(_database, record);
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

        public static void AddPropertySet(DBObject dbObject, ObjectId propertySetDefinitionId)
            => dbObject.Database.AddObject(PropertySet.Create(propertySetDefinitionId, new Dictionary<string, object>()), dbObject.ObjectId);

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
