using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using NLog;

namespace AutoCAD.Extensions.Runtime
{
    /// <summary>
    /// Links objects of a document: the links are kept in the drawing, in a dictionary named after the key
    /// in the named objects dictionary, one Xrecord per source (named by its handle) listing its targets.
    /// The sources modified during a command are collected; when the command ends, the targets linked to
    /// them are updated. Sources that have been erased lose their links.
    /// </summary>
    public class LinkManager
    {
        private readonly string _key;
        private readonly ILogger _logger;
        private readonly HashSet<ObjectId> _modified = new HashSet<ObjectId>();
        private bool _updating;

        public LinkManager(Document document, string key, ILogger logger)
        {
            Document = document;
            _key = key;
            _logger = logger;
            document.Database.ObjectModified += (sender, e) =>
            {
                if (!_updating)
                    _modified.Add(e.DBObject.ObjectId);
            };
            document.CommandEnded += (sender, e) => Update();
        }

        public Document Document { get; }

        /// <summary>
        /// Links the target to the source: a change of the source updates the target.
        /// </summary>
        public void Link(ObjectId from, ObjectId to)
        {
            Document.Database.Wrap(ta =>
            {
                var nod = (DBDictionary)ta.GetObject(Document.Database.NamedObjectsDictionaryId, OpenMode.ForRead);
                DBDictionary links;
                if (nod.Contains(_key))
                {
                    links = (DBDictionary)ta.GetObject(nod.GetAt(_key), OpenMode.ForWrite);
                }
                else
                {
                    nod.UpgradeOpen();
                    links = new DBDictionary();
                    nod.SetAt(_key, links);
                    ta.AddNewlyCreatedDBObject(links, true);
                }

                string name = from.Handle.ToString();
                var record = links.Contains(name) ? (Xrecord)ta.GetObject(links.GetAt(name), OpenMode.ForWrite) : null;
                var targets = record?.Data?.AsArray().ToList() ?? new List<TypedValue>();
                if (!targets.Any(value => (ObjectId)value.Value == to))
                    targets.Add(new TypedValue((int)DxfCode.SoftPointerId, to));
                if (record == null)
                {
                    record = new Xrecord();
                    links.SetAt(name, record);
                    ta.AddNewlyCreatedDBObject(record, true);
                }
                record.Data = new ResultBuffer(targets.ToArray());
            });
        }

        /// <summary>
        /// Updates the given targets; nothing is done by default.
        /// </summary>
        protected virtual void UpdateLinkedEntities(IEnumerable<ObjectId> tos)
        {
        }

        private void Update()
        {
            if (_modified.Count == 0)
                return;
            _updating = true;
            try
            {
                var sources = _modified.ToList();
                var tos = Document.Database.Wrap(ta => LinkedTo(ta, sources));
                if (tos.Count > 0)
                    UpdateLinkedEntities(tos);
            }
            catch (System.Exception ex)
            {
                _logger?.Error(ex, "Verknüpfte Objekte konnten nicht aktualisiert werden.");
            }
            finally
            {
                _modified.Clear();
                _updating = false;
            }
        }

        /// <summary>
        /// The targets, not erased, linked to the sources; the links of erased sources are removed.
        /// </summary>
        private List<ObjectId> LinkedTo(Transaction ta, IEnumerable<ObjectId> sources)
        {
            var tos = new List<ObjectId>();
            var nod = (DBDictionary)ta.GetObject(Document.Database.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (!nod.Contains(_key))
                return tos;
            var links = (DBDictionary)ta.GetObject(nod.GetAt(_key), OpenMode.ForRead);
            foreach (var source in sources.Where(id => !id.IsNull && links.Contains(id.Handle.ToString())))
            {
                var record = (Xrecord)ta.GetObject(links.GetAt(source.Handle.ToString()), OpenMode.ForRead);
                if (source.IsErased)
                {
                    record.UpgradeOpen();
                    record.Erase();
                    continue;
                }
                tos.AddRange(record.Select(value => (ObjectId)value.Value).Where(id => !id.IsErased && !tos.Contains(id)));
            }
            return tos;
        }
    }
}
