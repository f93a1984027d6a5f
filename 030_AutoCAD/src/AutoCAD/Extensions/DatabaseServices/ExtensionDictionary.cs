using System;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Exception = System.Exception;

namespace AutoCAD.Extensions.DatabaseServices
{
    public partial class ExtensionDictionary : IDisposable
    {
        /// <summary>
        /// Wraps one application subdictionary; disposing this disposes that dictionary.
        /// </summary>
        public ExtensionDictionary(DBDictionary dbDictionary)
        {
            _dbDictionary = dbDictionary;
        }

        public static ExtensionDictionary Get(ObjectId id, string application, OpenMode openMode)
        {
            // Runs in the database that owns the id, so the object need not be in the working
            // drawing.
            return TransactionHelper.Wrap(id.Database, ta =>
            {
                using var entity = ta.GetObject(id, OpenMode.ForWrite);

                return Get(entity, application, openMode);
            });
        }

        public static ExtensionDictionary Get(DBObject dbObject, string application, OpenMode openMode)
        {
            return TransactionHelper.Wrap(dbObject.Database, ta =>
            {
                var extensionDictionaryId = dbObject.ExtensionDictionary;
                if (extensionDictionaryId.IsNull)
                {
                    // The object must be open for write for this to succeed; Get(ObjectId, …) opens
                    // it ForWrite, other callers must pass it writable.
                    dbObject.CreateExtensionDictionary();
                    extensionDictionaryId = dbObject.ExtensionDictionary;
                }

                var extensionDictionary = (DBDictionary)extensionDictionaryId.GetObject(OpenMode.ForWrite);

                var entryId = extensionDictionary.GetAt(application);
                // A missing application entry is created, so Get never returns null; the new
                // dictionary is open for write whatever openMode asks for.
                if (entryId.IsNull)
                {
                    var dbDictionary = new DBDictionary();
                    extensionDictionary.SetAt(application, dbDictionary);
                    // Registered with the transaction so the new dictionary is kept along with it.
                    TransactionHelper.TheTransaction.AddNewlyCreatedDBObject(dbDictionary, true);

                    return new ExtensionDictionary(dbDictionary);
                }

                var dict = (DBDictionary)ta.GetObject(entryId, openMode);

                return new ExtensionDictionary(dict);
            });
        }

        public T Get<T>(string key)
        {
            if (_dbDictionary.Contains(key))
            {
                using var zRecord = (Xrecord)_dbDictionary.GetAt(key).GetObject(OpenMode.ForRead);

                // Only the first value is read; further values need GetMany. An Xrecord with no
                // data makes First throw.
                var result = zRecord.First().Value;

                // Bool is stored as a DXF integer type, so it is converted rather than cast.
                return typeof(T) == typeof(bool) ? (T)(object)System.Convert.ToBoolean(result) : (T)result;
            }

            return default;
        }

        public T[] GetMany<T>(string key)
        {
            if (_dbDictionary.Contains(key))
            {
                var objectId = _dbDictionary.GetAt(key);
                using var zRecord = (Xrecord)objectId.GetObject(OpenMode.ForRead);

                // Each value is cast straight to T, so mixed types or a bool read here throw
                // InvalidCastException.
                return zRecord.Select(typedValue => (T)typedValue.Value).ToArray();
            }

            return Array.Empty<T>();
        }

        public void Set(string key, params TypedValue[] values)
        {
            if (_dbDictionary.Contains(key))
            {
                using var zRecord = (Xrecord)_dbDictionary.GetAt(key).GetObject(OpenMode.ForWrite);
                // Replaces all stored values for the key; there is no append.
                zRecord.Data = new ResultBuffer(values);
            }
            else
            {
                var zRecord = new Xrecord { Data = new ResultBuffer(values) };
                _dbDictionary.SetAt(key, zRecord);
                // Needs a top transaction on the dictionary's database; without one this throws
                // and the Xrecord is left owned but untracked.
                _dbDictionary.Database.TransactionManager.TopTransaction.AddNewlyCreatedDBObject(zRecord, true);
            }
        }

        public void Set(string key, params double[] values)
        {
            Set(key, values.Select(value => new TypedValue((int)DxfCode.Real, value)).ToArray());
        }

        public void Set(string key, params int[] values)
        {
            Set(key, values.Select(value => new TypedValue((int)DxfCode.Int32, value)).ToArray());
        }

        public void Set(string key, params long[] values)
        {
            Set(key, values.Select(value => new TypedValue((int)DxfCode.Int64, value)).ToArray());
        }

        public void Set(string key, params bool[] values)
        {
            Set(key, values.Select(value => new TypedValue((int)DxfCode.Bool, value)).ToArray());
        }

        public void Set(string key, params string[] values)
        {
            Set(key, values.Select(value => new TypedValue((int)DxfCode.ExtendedDataAsciiString, value)).ToArray());
        }

        public void SetObjectId(string key, bool isHard, params ObjectId[] values)
        {
            // Hard pointers keep the referenced object alive and are followed on copy; soft
            // pointers do neither.
            var dxfCode = isHard ? DxfCode.HardPointerId : DxfCode.SoftPointerId;
            Set(key, values.Select(value => new TypedValue((int)dxfCode, value)).ToArray());
        }

        public void Dispose()
        {
            _dbDictionary.Dispose();
        }
    }
}
