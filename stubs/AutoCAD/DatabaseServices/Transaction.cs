// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): transactions. An object opened for write keeps
// a copy of its state; Abort (or Dispose without Commit) puts that state back and drops the objects the transaction
// created; Commit raises the Modified events of what was changed. An entity on a locked layer is opened for write only
// when forced (else eOnLockedLayer).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using Newtonsoft.Json.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class TransactionManager : RXObject
    {
        private readonly Database _database;
        internal readonly List<Transaction> _stack = new List<Transaction>();

        internal TransactionManager(Database database) { _database = database; }

        public Database Database => _database;
        public Transaction TopTransaction => _stack.Count == 0 ? null : _stack[_stack.Count - 1];
        public int NumberOfActiveTransactions => _stack.Count;

        public Transaction StartTransaction()
        {
            var tr = new Transaction(this);
            _stack.Add(tr);
            return tr;
        }

        public OpenCloseTransaction StartOpenCloseTransaction()
        {
            var tr = new OpenCloseTransaction(this);
            // Here the open-close transaction goes on the manager's stack and becomes
            // TopTransaction. In AutoCAD it stays outside the transaction stack and does not
            // change TopTransaction.
            _stack.Add(tr);
            return tr;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
        /// <summary>
        /// With no transaction started, this stub opens the object directly. AutoCAD throws
        /// eNoActiveTransactions here.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
            => TopTransaction != null ? TopTransaction.GetObject(id, mode, openErased, forceOpenOnLockedLayer) : id.Database.Open(id, mode, openErased);

        public void AddNewlyCreatedDBObject(DBObject obj, bool added) => TopTransaction?.AddNewlyCreatedDBObject(obj, added);
        /// <summary>
        /// The graphics flush calls do nothing in this stub, since nothing is drawn.
        /// </summary>
        public void QueueForGraphicsFlush() { }
        public void FlushGraphics() { }
        public void EnableGraphicsFlush(bool doIt) { }

        internal void End(Transaction tr) => _stack.Remove(tr);
    }

    public class Transaction : RXObject
    {
        private readonly Dictionary<DBObject, JObject> _saved = new Dictionary<DBObject, JObject>();
        private readonly List<DBObject> _created = new List<DBObject>();
        private bool _ended;

        internal Transaction(TransactionManager manager) { TransactionManager = manager; }

        public TransactionManager TransactionManager { get; }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (_ended) throw new Exception(ErrorStatus.NotApplicable, "eNoActiveTransactions");
            if (id.IsNull) throw new Exception(ErrorStatus.NullObjectId);
            var obj = id.Database.Open(id, OpenMode.ForRead, openErased);
            if (mode == OpenMode.ForWrite && !forceOpenOnLockedLayer && obj is Entity entity && entity.IsOnLockedLayer) throw new Exception(ErrorStatus.OnLockedLayer);
            if (mode == OpenMode.ForWrite) Track(obj);
            return obj;
        }

        /// <summary>Keeps the state of an object before this transaction changes it.</summary>
        internal void Track(DBObject obj)
        {
            if (!_saved.ContainsKey(obj) && !_created.Contains(obj)) _saved[obj] = DrawingFormat.Save(obj);
            obj._writeEnabled = true;
        }

        internal void Created(DBObject obj) => _created.Add(obj);

        public void AddNewlyCreatedDBObject(DBObject obj, bool added)
        {
            if (!added && obj._database != null) { obj._database.Remove(obj); _created.Remove(obj); }
        }

        public virtual void Commit()
        {
            if (_ended) throw new Exception(ErrorStatus.NotApplicable, "eNoActiveTransactions");
            End();
            var outer = TransactionManager.TopTransaction;
            if (outer != null)
            {
                // A nested transaction hands what it changed on, so the outer one can still roll it back.
                foreach (var pair in _saved) if (!outer._saved.ContainsKey(pair.Key) && !outer._created.Contains(pair.Key)) outer._saved[pair.Key] = pair.Value;
                outer._created.AddRange(_created);
                return;
            }
            foreach (var obj in _saved.Keys) { obj._writeEnabled = false; obj._isNew = false; }
            foreach (var obj in _created) { obj._writeEnabled = false; obj._isNew = false; }
            foreach (var obj in _saved.Keys) if (obj._database != null) obj._database.OnModified(obj);
        }

        public virtual void Abort()
        {
            if (_ended) return;
            End();
            foreach (var obj in _created) obj._database?.Remove(obj);
            foreach (var pair in _saved) { DrawingFormat.Load(pair.Key, pair.Value, true); pair.Key._writeEnabled = false; }
        }

        private void End()
        {
            _ended = true;
            TransactionManager.End(this);
        }

        public ObjectId[] GetAllObjects()
        {
            var ids = new List<ObjectId>();
            foreach (var o in _saved.Keys) ids.Add(o.ObjectId);
            foreach (var o in _created) ids.Add(o.ObjectId);
            return ids.ToArray();
        }

        public override void Dispose()
        {
            if (!_ended) Abort();
            base.Dispose();
        }
    }

    public class OpenCloseTransaction : Transaction
    {
        internal OpenCloseTransaction(TransactionManager manager) : base(manager) { }
        /// <summary>Works on the working drawing, as the top transaction while it runs.</summary>
        public OpenCloseTransaction() : this(HostApplicationServices.WorkingDatabase.TransactionManager) { TransactionManager._stack.Add(this); }
    }
}
