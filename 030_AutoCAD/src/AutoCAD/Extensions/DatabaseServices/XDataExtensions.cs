/*
 * Stores and reads string-keyed values in one registered application's XData on an object.
 * AddOrUpdateXData makes sure the application name is registered, then reads the current pairs
 * without the leading application code. It replaces or appends the value and writes the whole
 * buffer back with the name in front. GetXData finds values with the same ReadPairs and IndexOf
 * helpers, so both sides agree on the key/value layout.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;

namespace AutoCAD.Extensions.DatabaseServices
{
    /// <summary>
    /// XData of an application kept as key / value pairs: a string (1000) holding the key, followed by its value.
    /// </summary>
    public static class XDataExtensions
    {
        public static void AddOrUpdateXData(this ObjectId id, string appName, string key, TypedValue typedValue)
        {
            id.Database.Wrap(ta =>
            {
                var regApps = (RegAppTable)ta.GetObject(id.Database.RegAppTableId, OpenMode.ForRead);
                // AutoCAD rejects XData for an application name missing from the RegAppTable, so
                // the record must exist before XData is assigned.
                if (!regApps.Has(appName))
                {
                    // The table was opened for read, so it is upgraded to write only when a new
                    // record has to be added.
                    regApps.UpgradeOpen();
                    var regApp = new RegAppTableRecord { Name = appName };
                    regApps.Add(regApp);
                    ta.AddNewlyCreatedDBObject(regApp, true);
                }

                DBObject obj = ta.GetObject(id, OpenMode.ForWrite);
                // ReadPairs drops the first item, the application name. For example, [1001 app,
                // 1000 "width", 1040 3.5] gives ["width", 3.5]; an object without this
                // application's XData gives an empty list.
                List<TypedValue> values = ReadPairs(obj, appName);
                int index = IndexOf(values, key);
                // A new key appends a string entry followed by its value; an existing key keeps
                // its position and only the entry after it (index + 1) is replaced.
                if (index < 0)
                    values.AddRange(new[] { new TypedValue((int)DxfCode.ExtendedDataAsciiString, key), typedValue });
                else
                    values[index + 1] = typedValue;
                // The application name that ReadPairs skipped is put back in front, because a
                // buffer must start with it. Assigning the buffer rewrites this application's
                // XData as a whole.
                values.Insert(0, new TypedValue((int)DxfCode.ExtendedDataRegAppName, appName));
                obj.XData = new ResultBuffer(values.ToArray());
            });
        }

        public static void AddOrUpdateXData<T>(this ObjectId<T> id, string appName, string key, TypedValue typedValue) where T : DBObject
            => id.TheId.AddOrUpdateXData(appName, key, typedValue);

        internal static List<TypedValue> ReadPairs(DBObject obj, string appName)
            => obj.GetXDataForApplication(appName)?.AsArray().Skip(1).ToList() ?? new List<TypedValue>();

        internal static int IndexOf(List<TypedValue> pairs, string key)
        {
            // The loop steps by two over key positions only, and i + 1 < Count ensures every key
            // tested has a value. For example, with ["a", 1, "b", 2] and key "b" it returns 2. A
            // value that is not a string becomes null and never matches.
            for (int i = 0; i + 1 < pairs.Count; i += 2)
                if (pairs[i].Value as string == key)
                    return i;
            return -1;
        }
    }
}

namespace AutoCAD.Extensions.DatabaseServices.XData
{
    using System.Collections.Generic;
    using Autodesk.AutoCAD.DatabaseServices;

    public static class XDataReadExtensions
    {
        /// <summary>
        /// The value stored under the key by AddOrUpdateXData; default when there is none.
        /// </summary>
        public static T GetXData<T>(this IObjectId<DBObject> id, string appName, string key)
        {
            // Reads in the id's own database through Wrap, reusing an open top transaction or
            // starting a committed one.
            return id.OId.Database.Wrap(ta =>
            {
                List<TypedValue> values = XDataExtensions.ReadPairs(ta.GetObject(id.OId, OpenMode.ForRead), appName);
                int index = XDataExtensions.IndexOf(values, key);
                // The stored value is cast straight to T, so T must be the boxed value's exact
                // type; for example, a stored real needs double. A missing key gives default(T).
                return index < 0 ? default : (T)values[index + 1].Value;
            });
        }
    }
}
