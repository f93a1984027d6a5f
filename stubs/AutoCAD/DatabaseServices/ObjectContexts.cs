// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices object contexts,
// Autodesk.AutoCAD.Internal.ObjectContexts, LayoutManager): the drawing has one annotation scale, 1:1, and model
// space is the current layout.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectContext
    {
        internal ObjectContext(string name) { Name = name; }
        public string Name { get; }
    }

    public class ObjectContextCollection : IEnumerable<ObjectContext>
    {
        private readonly List<ObjectContext> _contexts = new List<ObjectContext> { new ObjectContext("1:1") };
        public IEnumerator<ObjectContext> GetEnumerator() => _contexts.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ObjectContextManager
    {
        public ObjectContextCollection GetContextCollection(string collectionName) => new ObjectContextCollection();
    }

    public class LayoutManager
    {
        public static LayoutManager Current { get; } = new LayoutManager();
        public string CurrentLayout { get; set; } = "Model";
    }
}

namespace Autodesk.AutoCAD.Internal
{
    public static class ObjectContexts
    {
        /// <summary>Attaches an annotation scale to an object; the stand-in keeps no scale representations.</summary>
        public static void AddContext(Autodesk.AutoCAD.DatabaseServices.DBObject obj, Autodesk.AutoCAD.DatabaseServices.ObjectContext context) { }
    }
}
