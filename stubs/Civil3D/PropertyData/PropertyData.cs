// Stand-in for the AEC property data API (Autodesk.Aec.PropertyData.DatabaseServices): property set definitions
// (named lists of property names) and the property sets that attach their values to drawing objects.
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    public class PropertyDefinition
    {
        public string Name { get; set; }
    }

    public class PropertySetDefinition : DBObject
    {
        private string _name = string.Empty;
        private List<PropertyDefinition> _definitions = new List<PropertyDefinition>();
        public string Name { get => _name; set { AssertWriteEnabled(); _name = value; } }
        public IList<PropertyDefinition> Definitions => _definitions;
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

        internal static PropertySet Create(ObjectId definition, Dictionary<string, object> values) => new PropertySet { _definition = definition, _values = values };
    }

    public static class PropertyDataServices
    {
        public static ObjectIdCollection GetPropertySets(DBObject dbObject) => CivilDb.Ids<PropertySet>(dbObject.Database, s => s.OwnerId == dbObject.ObjectId);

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
