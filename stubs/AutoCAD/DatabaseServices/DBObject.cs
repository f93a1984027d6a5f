// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): the base of every drawing object.
// Its state is its fields; DrawingFormat writes and reads them (files, transaction roll-back, clones).
using System;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject dbObject) { DBObject = dbObject; }
        public DBObject DBObject { get; }
    }

    public class ObjectErasedEventArgs : ObjectEventArgs
    {
        public ObjectErasedEventArgs(DBObject dbObject, bool erased) : base(dbObject) { Erased = erased; }
        public bool Erased { get; }
    }

    public enum AnnotativeStates { NotApplicable = 0, False = 1, True = 2 }

    public abstract class DBObject : Drawable
    {
        [NonSerialized] internal Database _database;
        [NonSerialized] internal long _handle;
        [NonSerialized] internal bool _writeEnabled;
        [NonSerialized] internal bool _isNew;
        internal ObjectId _owner;
        internal ObjectId _extensionDictionary;
        internal ResultBuffer _xData;
        internal bool _erased;

        protected DBObject() { _writeEnabled = true; }

        public ObjectId ObjectId => _database == null ? ObjectId.Null : new ObjectId(_database, _handle);
        public ObjectId Id => ObjectId;
        public Handle Handle => new Handle(_handle);
        public ObjectId OwnerId { get => _owner; set => _owner = value; }
        public Database Database => _database;
        public bool IsErased => _erased;
        /// <summary>The id of the object behind a COM object; there is no COM here.</summary>
        public static ObjectId FromAcadObject(object acadObject) => throw new System.NotSupportedException("The stand-in has no COM objects.");
        public bool IsNewObject => _isNew || _database == null;
        public bool IsWriteEnabled => _writeEnabled || _database == null;
        public AnnotativeStates Annotative { get; set; } = AnnotativeStates.NotApplicable;
        public bool IsReadEnabled => true;
        /// <summary>
        /// Always false in this stub; AutoCAD reports true while the object is open for notify.
        /// </summary>
        public bool IsNotifyEnabled => false;
        /// <summary>
        /// In this stub this only mirrors the write-enabled state, so it is true for any object
        /// opened for write, whether or not anything changed. AutoCAD reports whether the object
        /// was actually modified.
        /// </summary>
        public bool IsModified => _writeEnabled;
        public bool IsPersistent => _database != null;
        public ObjectId ExtensionDictionary => _extensionDictionary;
        public override bool IsPersistentDrawable => _database != null;

        public event EventHandler Modified;
        public event ObjectErasedEventHandler Erased;

        /// <summary>Throws eNotOpenForWrite, as AutoCAD does, when a resident object is changed while open for read.</summary>
        protected internal void AssertWriteEnabled()
        {
            if (_database != null && !_writeEnabled) throw new Exception(ErrorStatus.NotOpenForWrite);
        }

        public void UpgradeOpen()
        {
            if (_database != null && !_writeEnabled) _database.TransactionManager.TopTransaction?.Track(this);
            _writeEnabled = true;
        }

        /// <summary>
        /// Does nothing in this stub, so the object stays write-enabled; AutoCAD reopens it for
        /// read.
        /// </summary>
        public void DowngradeOpen() { }
        public void UpgradeFromNotify() => UpgradeOpen();
        public void DowngradeToNotify(bool wasWritable) { }
        /// <summary>
        /// Close and Cancel do nothing in this stub; in AutoCAD they end an Open call, with Close
        /// keeping the changes and Cancel discarding them.
        /// </summary>
        public void Close() { }
        public void Cancel() { }

        public void CreateExtensionDictionary()
        {
            if (!_extensionDictionary.IsNull) return;
            AssertWriteEnabled();
            var dict = new DBDictionary();
            if (_database == null) throw new Exception(ErrorStatus.NotInDatabase);
            _extensionDictionary = _database.AddObject(dict, ObjectId);
        }

        /// <summary>Takes over the other object's state; owner and extension dictionary stay this object's own.</summary>
        public void CopyFrom(RXObject source)
        {
            AssertWriteEnabled();
            var owner = _owner;
            var extensionDictionary = _extensionDictionary;
            DrawingFormat.Load(this, DrawingFormat.Save(source));
            _owner = owner;
            _extensionDictionary = extensionDictionary;
        }

        public void ReleaseExtensionDictionary() { _extensionDictionary = ObjectId.Null; }

        public void Erase() => Erase(true);

        public virtual void Erase(bool erasing)
        {
            var overrule = Autodesk.AutoCAD.Runtime.Overrule.Find<ObjectOverrule>(this);
            if (overrule != null) overrule.Erase(this, erasing); else EraseObject(erasing);
        }

        internal void EraseObject(bool erasing)
        {
            AssertWriteEnabled();
            _erased = erasing;
            Erased?.Invoke(this, new ObjectErasedEventArgs(this, erasing));
            _database?.OnErased(this, erasing);
        }

        public ResultBuffer XData
        {
            get => _xData == null ? null : new ResultBuffer(_xData.AsArray());
            set
            {
                if (value == null) return;
                var values = value.AsArray();
                // Every application's group (1001 + data) replaces the group stored under that name.
                for (int i = 0; i < values.Length;)
                {
                    int j = i + 1;
                    while (j < values.Length && values[j].TypeCode != (int)DxfCode.ExtendedDataRegAppName) j++;
                    string app = (string)values[i].Value;
                    var rest = new System.Collections.Generic.List<TypedValue>();
                    if (_xData != null)
                    {
                        var old = _xData.AsArray();
                        for (int k = 0; k < old.Length;)
                        {
                            int m = k + 1;
                            while (m < old.Length && old[m].TypeCode != (int)DxfCode.ExtendedDataRegAppName) m++;
                            if (!string.Equals((string)old[k].Value, app, StringComparison.OrdinalIgnoreCase))
                                for (int n = k; n < m; n++) rest.Add(old[n]);
                            k = m;
                        }
                    }
                    if (j - i > 1) for (int n = i; n < j; n++) rest.Add(values[n]);
                    _xData = rest.Count == 0 ? null : new ResultBuffer(rest.ToArray());
                    i = j;
                }
            }
        }

        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            if (_xData == null) return null;
            var values = _xData.AsArray();
            for (int k = 0; k < values.Length;)
            {
                int m = k + 1;
                while (m < values.Length && values[m].TypeCode != (int)DxfCode.ExtendedDataRegAppName) m++;
                if (string.Equals((string)values[k].Value, applicationName, StringComparison.OrdinalIgnoreCase))
                {
                    var rb = new ResultBuffer();
                    for (int n = k; n < m; n++) rb.Add(values[n]);
                    return rb;
                }
                k = m;
            }
            return null;
        }

        /// <summary>A copy of the object's data that is not in a drawing.</summary>
        public virtual object Clone()
        {
            var copy = DrawingFormat.CreateCopy(this);
            copy._owner = ObjectId.Null;
            copy._extensionDictionary = ObjectId.Null;
            return copy;
        }

        public void SwapIdWith(ObjectId otherId, bool swapXdata, bool swapExtDict)
        {
            // swapXdata and swapExtDict are ignored in this stub; in AutoCAD they decide whether
            // xdata and extension dictionaries take part in the swap.
            var other = otherId.GetObject(OpenMode.ForWrite);
            _database.Swap(this, other);
        }

        internal void RaiseModified() => Modified?.Invoke(this, EventArgs.Empty);

        /// <summary>Called after the object was read from the drawing file or rolled back.</summary>
        protected internal virtual void OnLoaded() { }

        public override void Dispose() { base.Dispose(); }
    }
}
