// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): object ids and handles of the in-memory drawing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode { ForRead = 0, ForWrite = 1, ForNotify = 2 }

    public struct Handle : IComparable<Handle>
    {
        private readonly long _value;
        public Handle(long value) { _value = value; }
        public long Value => _value;
        public static bool operator ==(Handle a, Handle b) => a._value == b._value;
        public static bool operator !=(Handle a, Handle b) => a._value != b._value;
        public override bool Equals(object obj) => obj is Handle h && h._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
        public int CompareTo(Handle other) => _value.CompareTo(other._value);
        public override string ToString() => _value.ToString("X", CultureInfo.InvariantCulture);
        public static Handle Parse(string text) => new Handle(long.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
    }

    /// <summary>Identifies an object of a drawing: the drawing and the object's handle.</summary>
    public struct ObjectId : IComparable<ObjectId>
    {
        private readonly Database _database;
        private readonly long _handle;

        internal ObjectId(Database database, long handle) { _database = database; _handle = handle; }

        public static ObjectId Null => default;
        public Database Database => _database;
        public Handle Handle => new Handle(_handle);
        public bool IsNull => _database == null || _handle == 0;
        public bool IsValid => !IsNull && _database.Contains(_handle);
        public bool IsErased => IsValid && _database.Find(_handle).IsErased;
        /// <summary>
        /// Same as IsErased here, whereas in AutoCAD it is also true when an owner of the object is
        /// erased.
        /// </summary>
        public bool IsEffectivelyErased => IsErased;
        public bool IsResident => IsValid;
        public bool IsWellBehaved => IsValid;
        /// <summary>
        /// Built from the handle in this stub, not from the address of the object in memory as in
        /// AutoCAD.
        /// </summary>
        public IntPtr OldIdPtr => new IntPtr(_handle);
        public long OldId => _handle;
        public RXClass ObjectClass => IsValid ? RXClass.GetClass(_database.Find(_handle).GetType()) : null;

        public DBObject GetObject(OpenMode mode) => GetObject(mode, false, false);
        public DBObject GetObject(OpenMode mode, bool openErased) => GetObject(mode, openErased, false);
        public DBObject GetObject(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (IsNull) throw new Exception(ErrorStatus.NullObjectId);
            var tr = _database.TransactionManager.TopTransaction;
            // With no transaction this stub opens the object directly, whereas AutoCAD's
            // ObjectId.GetObject needs a top transaction and throws without one.
            return tr != null ? tr.GetObject(this, mode, openErased, forceOpenOnLockedLayer) : _database.Open(this, mode, openErased);
        }

        [Obsolete("Use Transaction.GetObject")]
        public DBObject Open(OpenMode mode) => GetObject(mode);
        [Obsolete("Use Transaction.GetObject")]
        public DBObject Open(OpenMode mode, bool openErased) => GetObject(mode, openErased);
        /// <summary>
        /// This overload drops forceOpenOnLockedLayer here, whereas AutoCAD honours it.
        /// </summary>
        [Obsolete("Use Transaction.GetObject")]
        public DBObject Open(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer) => GetObject(mode, openErased);

        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
        public static bool operator <(ObjectId a, ObjectId b) => a._handle < b._handle;
        public static bool operator >(ObjectId a, ObjectId b) => a._handle > b._handle;
        public override bool Equals(object obj) => obj is ObjectId o && (o.IsNull && IsNull || o._handle == _handle && ReferenceEquals(o._database, _database));
        public override int GetHashCode() => IsNull ? 0 : _handle.GetHashCode();
        public int CompareTo(ObjectId other) => _handle.CompareTo(other._handle);
        public override string ToString() => "(" + _handle + ")";
    }

    public class ObjectIdCollection : IList<ObjectId>, IList, IDisposable
    {
        private readonly List<ObjectId> _ids = new List<ObjectId>();
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) { _ids.AddRange(ids); }
        public ObjectIdCollection(IEnumerable<ObjectId> ids) { _ids.AddRange(ids); }
        public ObjectId this[int index] { get => _ids[index]; set => _ids[index] = value; }
        object IList.this[int index] { get => _ids[index]; set => _ids[index] = (ObjectId)value; }
        public int Count => _ids.Count;
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public bool IsSynchronized => false;
        public object SyncRoot => _ids;
        public int Add(ObjectId id) { _ids.Add(id); return _ids.Count - 1; }
        void ICollection<ObjectId>.Add(ObjectId id) => _ids.Add(id);
        int IList.Add(object value) => Add((ObjectId)value);
        public void AddRange(IEnumerable<ObjectId> ids) => _ids.AddRange(ids);
        public void Clear() => _ids.Clear();
        public bool Contains(ObjectId id) => _ids.Contains(id);
        bool IList.Contains(object value) => value is ObjectId id && Contains(id);
        public void CopyTo(ObjectId[] array, int index) => _ids.CopyTo(array, index);
        void ICollection.CopyTo(Array array, int index) => ((ICollection)_ids).CopyTo(array, index);
        public IEnumerator<ObjectId> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _ids.GetEnumerator();
        public int IndexOf(ObjectId id) => _ids.IndexOf(id);
        int IList.IndexOf(object value) => value is ObjectId id ? IndexOf(id) : -1;
        public void Insert(int index, ObjectId id) => _ids.Insert(index, id);
        void IList.Insert(int index, object value) => Insert(index, (ObjectId)value);
        public bool Remove(ObjectId id) => _ids.Remove(id);
        void IList.Remove(object value) { if (value is ObjectId id) Remove(id); }
        public void RemoveAt(int index) => _ids.RemoveAt(index);
        /// <summary>
        /// Does nothing here, whereas AutoCAD's collection frees its native memory.
        /// </summary>
        public void Dispose() { }
    }

    public class DBObjectCollection : IList<DBObject>, IList, IDisposable
    {
        private readonly List<DBObject> _items = new List<DBObject>();
        public DBObject this[int index] { get => _items[index]; set => _items[index] = value; }
        object IList.this[int index] { get => _items[index]; set => _items[index] = (DBObject)value; }
        public int Count => _items.Count;
        public bool IsReadOnly => false;
        public bool IsFixedSize => false;
        public bool IsSynchronized => false;
        public object SyncRoot => _items;
        public int Add(DBObject obj) { _items.Add(obj); return _items.Count - 1; }
        void ICollection<DBObject>.Add(DBObject obj) => _items.Add(obj);
        int IList.Add(object value) => Add((DBObject)value);
        public void Clear() => _items.Clear();
        public bool Contains(DBObject obj) => _items.Contains(obj);
        bool IList.Contains(object value) => _items.Contains(value as DBObject);
        public void CopyTo(DBObject[] array, int index) => _items.CopyTo(array, index);
        void ICollection.CopyTo(Array array, int index) => ((ICollection)_items).CopyTo(array, index);
        public IEnumerator<DBObject> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _items.GetEnumerator();
        public int IndexOf(DBObject obj) => _items.IndexOf(obj);
        int IList.IndexOf(object value) => _items.IndexOf(value as DBObject);
        public void Insert(int index, DBObject obj) => _items.Insert(index, obj);
        void IList.Insert(int index, object value) => _items.Insert(index, (DBObject)value);
        public bool Remove(DBObject obj) => _items.Remove(obj);
        void IList.Remove(object value) => _items.Remove(value as DBObject);
        public void RemoveAt(int index) => _items.RemoveAt(index);
        public void Dispose() { foreach (var o in _items) if (o != null && o.ObjectId.IsNull) o.Dispose(); }
    }
}
