// Stands in for the AutoCAD .NET API's object contexts (annotation scales): Database.ObjectContextManager, its
// context collections, Autodesk.AutoCAD.Internal.ObjectContexts.AddContext / HasContext, which record and tell a context on an object, and
// the LayoutManager (model space is the current layout).
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.DatabaseServices
{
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

    public class LayoutManager
    {
        public static LayoutManager Current { get; } = new LayoutManager();
        /// <summary>
        /// Setting this only stores the name here, whereas in AutoCAD it switches the drawing to
        /// that layout.
        /// </summary>
        public string CurrentLayout { get; set; } = "Model";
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

        public static bool HasContext(DBObject obj, ObjectContext context) => contexts.TryGetValue(obj, out var list) && list.Contains(context);
    }
}
