// Stands in for the AutoCAD .NET API's object contexts (annotation scales): Database.ObjectContextManager, its
// context collections, and Autodesk.AutoCAD.Internal.ObjectContexts.AddContext, which records a context on an object.
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum AnnotativeStates { NotApplicable = 0, True = 1, False = 2 }

    public class ObjectContext
    {
        public ObjectContext(string name) { Name = name; }
        public string Name { get; }
    }

    public class ObjectContextCollection : IEnumerable<ObjectContext>
    {
        private readonly List<ObjectContext> _contexts = new List<ObjectContext>();
        public string Name { get; }
        internal ObjectContextCollection(string name, params ObjectContext[] contexts) { Name = name; _contexts.AddRange(contexts); }
        public IEnumerator<ObjectContext> GetEnumerator() => _contexts.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A drawing has the annotation scale 1:1 to begin with.</summary>
    public class ObjectContextManager
    {
        private readonly Dictionary<string, ObjectContextCollection> _collections = new Dictionary<string, ObjectContextCollection>
        {
            ["ACDB_ANNOTATIONSCALES"] = new ObjectContextCollection("ACDB_ANNOTATIONSCALES", new ObjectContext("1:1")),
        };
        public ObjectContextCollection GetContextCollection(string collectionName) => _collections.TryGetValue(collectionName, out var c) ? c : null;
    }
}

namespace Autodesk.AutoCAD.Internal
{
    public static class ObjectContexts
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<DBObject, List<ObjectContext>> contexts = new System.Runtime.CompilerServices.ConditionalWeakTable<DBObject, List<ObjectContext>>();
        public static void AddContext(DBObject obj, ObjectContext context)
        {
            var list = contexts.GetOrCreateValue(obj);
            if (!list.Contains(context)) list.Add(context);
        }
    }
}
