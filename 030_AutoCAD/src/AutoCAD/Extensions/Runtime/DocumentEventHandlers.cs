/*
 * Handlers are built lazily and cached. Register stores a factory and builds handlers for the
 * documents already open, DocumentCreated builds them for new documents, and Get returns the
 * cached handler or builds it on first request. A document's handlers are dropped before it is
 * destroyed.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;

namespace AutoCAD.Extensions.Runtime
{
    /// <summary>
    /// Keeps one handler object per document and type: a registered factory builds it for every
    /// open document and for each document opened later.
    /// </summary>
    public static class DocumentEventHandlers
    {
        private static readonly Dictionary<Type, Func<Document, object>> Factories = new Dictionary<Type, Func<Document, object>>();
        private static readonly Dictionary<Document, Dictionary<Type, object>> Handlers = new Dictionary<Document, Dictionary<Type, object>>();

        static DocumentEventHandlers()
        {
            Application.DocumentManager.DocumentCreated += (sender, e) =>
            {
                // The keys are copied so that a factory registering another type cannot change the
                // dictionary while it is being enumerated.
                foreach (var type in new List<Type>(Factories.Keys))
                    Get(e.Document, type);
            };
            Application.DocumentManager.DocumentToBeDestroyed += (sender, e) => Handlers.Remove(e.Document);
        }

        public static void Register<T>(Func<Document, T> factory)
        {
            // Replacing a factory keeps the handlers already built; only documents without a
            // handler of that type get one from the new factory.
            Factories[typeof(T)] = doc => factory(doc);
            foreach (Document doc in Application.DocumentManager)
                Get(doc, typeof(T));
        }

        public static T Get<T>(Document document) => (T)Get(document, typeof(T));

        private static object Get(Document document, Type type)
        {
            if (!Handlers.TryGetValue(document, out var handlers))
                Handlers[document] = handlers = new Dictionary<Type, object>();
            // With no factory for the type, nothing is stored and null is returned.
            if (!handlers.TryGetValue(type, out var handler) && Factories.TryGetValue(type, out var factory))
                handlers[type] = handler = factory(document);
            return handler;
        }
    }
}
