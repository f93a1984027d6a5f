// Stand-in for the AutoCAD .NET API: the stand-in's own plain text drawing format (JSON), not DWG.
// A drawing is {"Header": {name: handle}, "Objects": [{"Type": "MText", "Handle": "1F", "Owner": "2", <fields>}]}.
// An object's fields are written under their names (a leading "_" dropped, the first letter upper-cased); ids are
// hex handles, points "x,y,z". Fields that a hand-written file leaves out keep the class's defaults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Autodesk.AutoCAD.Geometry;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public static class DrawingFormat
    {
        [ThreadStatic] private static Database _loading;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        private static Dictionary<string, Type> typesByName;

        private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            Converters = { new IdConverter(), new GeometryConverter() },
            TypeNameHandling = TypeNameHandling.Auto,
            ContractResolver = new FieldResolver(),
            Culture = CultureInfo.InvariantCulture,
        });

        internal static string Write(Database db)
        {
            var root = new JObject();
            var header = new JObject();
            foreach (var pair in db._header) header[pair.Key] = pair.Value.IsNull ? null : pair.Value.Handle.ToString();
            header["NextHandle"] = db._nextHandle.ToString("X");
            root["Header"] = header;
            if (db.SummaryInfo.Custom.Count > 0) root["CustomProperties"] = JObject.FromObject(db.SummaryInfo.Custom);
            var objects = new JArray();
            foreach (var obj in db._objects.Values.Where(o => !o._erased).OrderBy(o => o._handle))
            {
                var json = new JObject { ["Type"] = TypeName(obj.GetType()), ["Handle"] = obj._handle.ToString("X") };
                foreach (var p in Save(obj).Properties()) json.Add(p);
                objects.Add(json);
            }
            root["Objects"] = objects;
            return root.ToString(Formatting.Indented);
        }

        internal static void Read(Database db, string text)
        {
            var root = JObject.Parse(text);
            db._objects.Clear();
            db._header.Clear();
            var previous = _loading;
            _loading = db;
            try
            {
                var objects = (JArray)root["Objects"] ?? new JArray();
                foreach (JObject json in objects)
                {
                    var type = FindType((string)json["Type"]);
                    var obj = (DBObject)Create(type);
                    obj._database = db;
                    obj._handle = long.Parse((string)json["Handle"], NumberStyles.HexNumber);
                    db._objects[obj._handle] = obj;
                }
                foreach (JObject json in objects)
                {
                    var obj = db._objects[long.Parse((string)json["Handle"], NumberStyles.HexNumber)];
                    Load(obj, json);
                }
                db.SummaryInfo = new DatabaseSummaryInfo(((JObject)root["CustomProperties"])?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>());
                var header = (JObject)root["Header"] ?? new JObject();
                foreach (var p in header.Properties())
                    if (p.Name != "NextHandle" && p.Value.Type != JTokenType.Null)
                        db._header[p.Name] = new ObjectId(db, long.Parse((string)p.Value, NumberStyles.HexNumber));
                long max = db._objects.Count == 0 ? 0 : db._objects.Keys.Max();
                db._nextHandle = Math.Max(max + 1, header["NextHandle"] == null ? 0 : long.Parse((string)header["NextHandle"], NumberStyles.HexNumber));
                if (!db._header.ContainsKey("BlockTable"))
                {
                    // A hand-written drawing may list its entities only: the standard tables are added, and entities
                    // without an owner go to model space.
                    var given = db._objects.Values.ToList();
                    db.BuildDefault();
                    var modelSpace = (BlockTableRecord)db.Find(db.ModelSpaceId.OldId);
                    foreach (var e in given.OfType<Entity>().Where(e => e._owner.IsNull))
                    {
                        e._owner = modelSpace.ObjectId;
                        modelSpace._entities.Add(e.ObjectId);
                    }
                }
                foreach (var o in db._objects.Values) { o._writeEnabled = false; o._isNew = false; }
            }
            finally { _loading = previous; }
        }

        internal static string TypeName(Type type)
        {
            var all = TypesByName();
            return all.TryGetValue(type.Name, out var t) && t == type ? type.Name : type.FullName;
        }

        internal static Type FindType(string name)
        {
            if (TypesByName().TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var found = asm.GetType(name, false);
                if (found != null) return found;
            }
            throw new Autodesk.AutoCAD.Runtime.Exception(Autodesk.AutoCAD.Runtime.ErrorStatus.InvalidInput, "Unknown object type in drawing: " + name);
        }

        /// <summary>Short names of the drawing's object classes; a name two classes share is written in full.</summary>
        static DrawingFormat()
        {
            AppDomain.CurrentDomain.AssemblyLoad += (sender, e) => typesByName = null;
        }

        private static Dictionary<string, Type> TypesByName()
        {
            if (typesByName != null) return typesByName;
            var map = new Dictionary<string, Type>();
            var clash = new HashSet<string>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                foreach (var type in types)
                {
                    // Types that need WPF do not load under Mono; they are no drawing objects anyway.
                    try { if (!typeof(DBObject).IsAssignableFrom(type) || type.IsAbstract) continue; }
                    catch (TypeLoadException) { continue; }
                    if (map.ContainsKey(type.Name)) clash.Add(type.Name); else map[type.Name] = type;
                }
            }
            foreach (var name in clash) map.Remove(name);
            return typesByName = map;
        }

        private static object Create(Type type)
        {
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(type);
        }

        internal static DBObject CreateCopy(DBObject source)
        {
            var copy = (DBObject)Create(source.GetType());
            var previous = _loading;
            _loading = source._database;
            try { Load(copy, Save(source)); } finally { _loading = previous; }
            return copy;
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var cached)) return cached;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)) list.Add(f);
                return fieldCache[type] = list.ToArray();
            }
        }

        internal static string FieldName(FieldInfo f)
        {
            var name = f.Name;
            if (name.StartsWith("<")) name = name.Substring(1, name.IndexOf('>') - 1);
            name = name.TrimStart('_');
            return name.Length == 0 ? f.Name : char.ToUpperInvariant(name[0]) + name.Substring(1);
        }

        /// <summary>The object's fields as JSON.</summary>
        internal static JObject Save(object obj)
        {
            var json = new JObject();
            foreach (var f in Fields(obj.GetType()))
            {
                var value = f.GetValue(obj);
                if (value == null) continue;
                json[FieldName(f)] = JToken.FromObject(value, serializer);
            }
            return json;
        }

        /// <summary>Sets the object's fields from JSON; fields the JSON does not name keep their values, or, on a reset
        /// (a roll-back), go back to null / zero as they were when the state was saved.</summary>
        internal static void Load(object obj, JObject json, bool reset = false)
        {
            var previous = _loading;
            if (obj is DBObject dbo && dbo._database != null) _loading = dbo._database;
            try
            {
                foreach (var f in Fields(obj.GetType()))
                {
                    var name = FieldName(f);
                    if (json.TryGetValue(name, out var token))
                        f.SetValue(obj, token.Type == JTokenType.Null ? null : token.ToObject(f.FieldType, serializer));
                    else if (reset)
                        f.SetValue(obj, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                }
            }
            finally { _loading = previous; }
            (obj as DBObject)?.OnLoaded();
        }

        private class FieldResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.Namespace != null && objectType.Namespace.StartsWith("Autodesk") && !objectType.IsEnum)
                    return Fields(objectType).Cast<MemberInfo>().ToList();
                return base.GetSerializableMembers(objectType);
            }

            protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                if (member is FieldInfo f && f.DeclaringType.Namespace != null && f.DeclaringType.Namespace.StartsWith("Autodesk"))
                {
                    p.PropertyName = FieldName(f);
                    p.Readable = p.Writable = true;
                }
                return p;
            }

            // A result buffer is kept by its fields (the list of plain pairs), not as the list of values it enumerates.
            protected override Newtonsoft.Json.Serialization.JsonContract CreateContract(Type objectType)
                => objectType == typeof(ResultBuffer) ? CreateObjectContract(objectType) : base.CreateContract(objectType);

            protected override Newtonsoft.Json.Serialization.JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (objectType.Namespace != null && objectType.Namespace.StartsWith("Autodesk") && c.DefaultCreator == null)
                    c.DefaultCreator = () => Create(objectType);
                return c;
            }
        }

        private class IdConverter : JsonConverter
        {
            public override bool CanConvert(Type t) => t == typeof(ObjectId) || t == typeof(Handle);
            public override void WriteJson(JsonWriter w, object value, JsonSerializer s)
            {
                if (value is ObjectId id) { if (id.IsNull) w.WriteNull(); else w.WriteValue(id.Handle.ToString()); }
                else w.WriteValue(((Handle)value).ToString());
            }
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                if (r.TokenType == JsonToken.Null) return t == typeof(ObjectId) ? (object)ObjectId.Null : new Handle(0);
                long h = long.Parse(Convert.ToString(r.Value, CultureInfo.InvariantCulture), NumberStyles.HexNumber);
                return t == typeof(Handle) ? (object)new Handle(h) : new ObjectId(_loading, h);
            }
        }

        private class GeometryConverter : JsonConverter
        {
            private static readonly Type[] types = { typeof(Point3d), typeof(Point2d), typeof(Vector3d), typeof(Vector2d), typeof(Extents3d), typeof(Matrix3d) };
            public override bool CanConvert(Type t) => types.Contains(t);
            private static string F(double d) => d.ToString("R", CultureInfo.InvariantCulture);
            public override void WriteJson(JsonWriter w, object v, JsonSerializer s)
            {
                switch (v)
                {
                    case Point3d p: w.WriteValue($"{F(p.X)},{F(p.Y)},{F(p.Z)}"); break;
                    case Point2d p: w.WriteValue($"{F(p.X)},{F(p.Y)}"); break;
                    case Vector3d p: w.WriteValue($"{F(p.X)},{F(p.Y)},{F(p.Z)}"); break;
                    case Vector2d p: w.WriteValue($"{F(p.X)},{F(p.Y)}"); break;
                    case Extents3d e: w.WriteValue($"{F(e.MinPoint.X)},{F(e.MinPoint.Y)},{F(e.MinPoint.Z)},{F(e.MaxPoint.X)},{F(e.MaxPoint.Y)},{F(e.MaxPoint.Z)}"); break;
                    case Matrix3d m: w.WriteValue(string.Join(",", m.ToArray().Select(F))); break;
                }
            }
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s)
            {
                var d = ((string)r.Value).Split(',').Select(x => double.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                if (t == typeof(Point3d)) return new Point3d(d[0], d[1], d.Length > 2 ? d[2] : 0);
                if (t == typeof(Point2d)) return new Point2d(d[0], d[1]);
                if (t == typeof(Vector3d)) return new Vector3d(d[0], d[1], d.Length > 2 ? d[2] : 0);
                if (t == typeof(Vector2d)) return new Vector2d(d[0], d[1]);
                if (t == typeof(Extents3d)) return new Extents3d(new Point3d(d[0], d[1], d[2]), new Point3d(d[3], d[4], d[5]));
                return new Matrix3d(d);
            }
        }
    }
}
