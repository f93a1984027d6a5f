// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): symbol tables and their records, dictionaries,
// Xrecords and result buffers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class SymbolTable : DBObject, IEnumerable<ObjectId>
    {
        internal List<ObjectId> _records = new List<ObjectId>();

        public ObjectId this[string key]
        {
            get
            {
                var id = Find(key);
                if (id.IsNull) throw new Exception(ErrorStatus.KeyNotFound, "eKeyNotFound: " + key);
                return id;
            }
        }

        private ObjectId Find(string key)
        {
            foreach (var id in _records)
            {
                var rec = (SymbolTableRecord)_database.Find(id.OldId);
                if (rec != null && !rec.IsErased && string.Equals(rec.Name, key, StringComparison.OrdinalIgnoreCase)) return id;
            }
            return ObjectId.Null;
        }

        public bool Has(string key) => !Find(key).IsNull;
        public bool Has(ObjectId id) => _records.Contains(id) && !id.IsErased;

        public ObjectId Add(SymbolTableRecord record)
        {
            AssertWriteEnabled();
            if (string.IsNullOrEmpty(record.Name) || Has(record.Name)) throw new Exception(ErrorStatus.DuplicateRecordName, "eDuplicateRecordName: " + record.Name);
            var id = _database.AddObject(record, ObjectId);
            _records.Add(id);
            return id;
        }

        public IEnumerator<ObjectId> GetEnumerator() => _records.Where(id => !id.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public SymbolTableEnumerator IncludingErased => new SymbolTableEnumerator(_records);
    }

    public class SymbolTableEnumerator : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> _ids;
        internal SymbolTableEnumerator(List<ObjectId> ids) { _ids = ids.ToList(); }
        public IEnumerator<ObjectId> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class SymbolTableRecord : DBObject
    {
        private string _name;
        public string Name { get => _name; set { SymbolUtilityServices.ValidateSymbolName(value, true); _name = value; } }
        public bool IsDependent => _name != null && _name.Contains("|");
        /// <summary>
        /// Always true here, unlike AutoCAD, where a record that depends on an external reference
        /// that failed to load is not resolved.
        /// </summary>
        public bool IsResolved => true;
    }

    public sealed class BlockTable : SymbolTable { }
    public sealed class LayerTable : SymbolTable { }
    public sealed class TextStyleTable : SymbolTable { }
    public sealed class LinetypeTable : SymbolTable { }
    public sealed class DimStyleTable : SymbolTable { }
    public sealed class RegAppTable : SymbolTable { }
    public sealed class ViewTable : SymbolTable { }
    public sealed class UcsTable : SymbolTable { }
    public sealed class ViewportTable : SymbolTable { }

    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";

        internal List<ObjectId> _entities = new List<ObjectId>();

        public Point3d Origin { get; set; }
        public string Comments { get; set; }
        public bool Explodable { get; set; } = true;
        public UnitsValue Units { get; set; }
        public string PathName { get; set; }
        [NonSerialized] private System.Drawing.Bitmap _previewIcon;
        /// <summary>No renderer draws the block here: a block's preview is a plain blank bitmap until one is set.</summary>
        public System.Drawing.Bitmap PreviewIcon { get => _previewIcon ??= new System.Drawing.Bitmap(32, 32); set => _previewIcon = value; }
        /// <summary>Dynamic blocks are not kept by the stand-in, so there are no anonymous copies to bring up to date.</summary>
        public void UpdateAnonymousBlocks() { }
        public bool IsLayout => Name != null && (Name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase) || Name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase));
        public bool IsAnonymous => Name != null && Name.StartsWith("*") && !IsLayout;
        public bool IsFromExternalReference => !string.IsNullOrEmpty(PathName);
        /// <summary>
        /// Always false here; AutoCAD gives true for blocks attached as overlay references.
        /// </summary>
        public bool IsFromOverlayReference => false;
        /// <summary>
        /// Always false here, unlike AutoCAD, which gives true for dynamic block definitions.
        /// </summary>
        public bool IsDynamicBlock => false;
        public bool HasAttributeDefinitions => this.Select(id => _database.Find(id.OldId)).OfType<AttributeDefinition>().Any();
        /// <summary>
        /// Always null here, unlike AutoCAD, where layout blocks such as the model and paper space
        /// blocks give their layout's id.
        /// </summary>
        public ObjectId LayoutId => ObjectId.Null;

        internal ObjectId _drawOrderTable;

        /// <summary>The block's draw order table, made when first asked for.</summary>
        public ObjectId DrawOrderTableId
        {
            get
            {
                if (_drawOrderTable.IsNull) _drawOrderTable = _database.AddObject(new DrawOrderTable { _order = _entities.ToList() }, ObjectId);
                return _drawOrderTable;
            }
        }

        /// <summary>Dynamic block references are not kept apart in the stand-in, so there is nothing to update.</summary>
        public ObjectId AppendEntity(Entity entity)
        {
            AssertWriteEnabled();
            var id = _database.AddObject(entity, ObjectId);
            _entities.Add(id);
            return id;
        }

        /// <summary>
        /// Both arguments are ignored and only direct references are found, unlike AutoCAD, which
        /// also returns nested references when directOnly is false.
        /// </summary>
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity)
        {
            var ids = new ObjectIdCollection();
            foreach (var o in _database.AllObjects)
                if (o is BlockReference br && !br.IsErased && br.BlockTableRecord == ObjectId) ids.Add(br.ObjectId);
            return ids;
        }

        /// <summary>
        /// Always empty here, unlike AutoCAD, which returns the anonymous blocks made from a
        /// dynamic block.
        /// </summary>
        public ObjectIdCollection GetAnonymousBlockIds() => new ObjectIdCollection();

        /// <summary>Moves the entities from the blocks that own them into this one.</summary>
        public void AssumeOwnershipOf(ObjectIdCollection entitiesToMove)
        {
            AssertWriteEnabled();
            foreach (ObjectId id in entitiesToMove)
            {
                var entity = _database.Find(id.OldId);
                if (entity.OwnerId == ObjectId) continue;
                (_database.Find(entity.OwnerId.OldId) as BlockTableRecord)?._entities.Remove(id);
                entity._owner = ObjectId;
                _entities.Add(id);
            }
        }

        public IEnumerator<ObjectId> GetEnumerator() => _entities.Where(id => id.IsValid && !id.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public BlockTableRecordEnumerable IncludingErased => new BlockTableRecordEnumerable(_entities);
    }

    /// <summary>The draw order of a block's entities, first drawn first.</summary>
    public class DrawOrderTable : DBObject
    {
        internal List<ObjectId> _order = new List<ObjectId>();

        public void MoveToBottom(ObjectIdCollection objectIds)
        {
            AssertWriteEnabled();
            var ids = objectIds.Cast<ObjectId>().ToList();
            _order.RemoveAll(ids.Contains);
            _order.InsertRange(0, ids);
        }

        public void MoveToTop(ObjectIdCollection objectIds)
        {
            AssertWriteEnabled();
            var ids = objectIds.Cast<ObjectId>().ToList();
            _order.RemoveAll(ids.Contains);
            _order.AddRange(ids);
        }
    }

    public class BlockTableRecordEnumerable : IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> _ids;
        internal BlockTableRecordEnumerable(List<ObjectId> ids) { _ids = ids.ToList(); }
        public IEnumerator<ObjectId> GetEnumerator() => _ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum UnitsValue { Undefined = 0, Inches = 1, Feet = 2, Millimeters = 4, Centimeters = 5, Meters = 6, Kilometers = 7 }

    public class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public ObjectId LinetypeObjectId { get; set; }
        public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;
        public bool IsOff { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsLocked { get; set; }
        public bool IsHidden { get; set; }
        public bool IsPlottable { get; set; } = true;
        public string Description { get; set; }
        public Transparency Transparency { get; set; }
        /// <summary>
        /// Always true here, unlike AutoCAD, where it tells whether the layer is in use after
        /// Database.GenerateUsageData has run.
        /// </summary>
        public bool IsUsed => true;
        public bool IsErased2 => IsErased;
    }

    public class TextStyleTableRecord : SymbolTableRecord
    {
        public string FileName { get; set; }
        public string BigFontFileName { get; set; }
        public double TextSize { get; set; }
        public double XScale { get; set; } = 1.0;
        public double ObliquingAngle { get; set; }
        public bool IsShapeFile { get; set; }
        public bool IsVertical { get; set; }
        public double PriorSize { get; set; } = 2.5;
        public Autodesk.AutoCAD.GraphicsInterface.FontDescriptor Font { get; set; }
        public bool Annotative { get; set; }
    }

    public class LinetypeTableRecord : SymbolTableRecord
    {
        public string AsciiDescription { get; set; }
        public string Comments { get; set; }
        public double PatternLength { get; set; }
        public int NumDashes { get; set; }
    }

    public class DimStyleTableRecord : SymbolTableRecord
    {
        public double Dimscale { get; set; } = 1.0;
        public double Dimtxt { get; set; } = 2.5;
        public char Dimdsep { get; set; } = '.';
        public int Dimdec { get; set; } = 2;
    }

    public class RegAppTableRecord : SymbolTableRecord { }
    public class ViewTableRecord : AbstractViewTableRecord { }
    public class UcsTableRecord : SymbolTableRecord { public Point3d Origin { get; set; } public Vector3d XAxis { get; set; } public Vector3d YAxis { get; set; } }
    public class ViewportTableRecord : AbstractViewTableRecord { }

    public abstract class AbstractViewTableRecord : SymbolTableRecord
    {
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; } = 100;
        public double Width { get; set; } = 100;
        public Point3d Target { get; set; }
        public Vector3d ViewDirection { get; set; } = new Vector3d(0, 0, 1);
        public double ViewTwist { get; set; }
    }

    public enum LineWeight { ByLineWeightDefault = -3, ByBlock = -2, ByLayer = -1, LineWeight000 = 0, LineWeight005 = 5, LineWeight009 = 9, LineWeight013 = 13, LineWeight015 = 15, LineWeight018 = 18, LineWeight020 = 20, LineWeight025 = 25, LineWeight030 = 30, LineWeight035 = 35, LineWeight040 = 40, LineWeight050 = 50, LineWeight053 = 53, LineWeight060 = 60, LineWeight070 = 70, LineWeight080 = 80, LineWeight090 = 90, LineWeight100 = 100, LineWeight106 = 106, LineWeight120 = 120, LineWeight140 = 140, LineWeight158 = 158, LineWeight200 = 200, LineWeight211 = 211 }

    public struct DBDictionaryEntry
    {
        public DBDictionaryEntry(string key, ObjectId value) { Key = key; Value = value; }
        public string Key { get; }
        public ObjectId Value { get; }
        public ObjectId m_value => Value;
    }

    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        internal List<string> _keys = new List<string>();
        internal List<ObjectId> _values = new List<ObjectId>();

        private int IndexOf(string key) => _keys.FindIndex(k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase));

        public int Count => _keys.Count;
        public bool Contains(string key) { int i = IndexOf(key); return i >= 0 && !_values[i].IsErased; }
        public bool Contains(ObjectId id) => _values.Contains(id);

        public ObjectId GetAt(string key)
        {
            int i = IndexOf(key);
            if (i < 0) throw new Exception(ErrorStatus.KeyNotFound, "eKeyNotFound: " + key);
            return _values[i];
        }

        public ObjectId SetAt(string searchKey, DBObject newValue)
        {
            AssertWriteEnabled();
            var id = newValue.ObjectId.IsNull ? _database.AddObject(newValue, ObjectId) : newValue.ObjectId;
            int i = IndexOf(searchKey);
            if (i >= 0) _values[i] = id; else { _keys.Add(searchKey); _values.Add(id); }
            return id;
        }

        /// <summary>
        /// Returns nothing here, unlike AutoCAD, whose Remove(string) returns the id of the removed
        /// entry.
        /// </summary>
        public void Remove(string key)
        {
            AssertWriteEnabled();
            int i = IndexOf(key);
            if (i < 0) throw new Exception(ErrorStatus.KeyNotFound);
            _keys.RemoveAt(i); _values.RemoveAt(i);
        }

        public void Remove(ObjectId id)
        {
            AssertWriteEnabled();
            int i = _values.IndexOf(id);
            if (i >= 0) { _keys.RemoveAt(i); _values.RemoveAt(i); }
        }

        public string NameAt(ObjectId id) { int i = _values.IndexOf(id); return i < 0 ? null : _keys[i]; }

        public IEnumerator<DBDictionaryEntry> GetEnumerator()
        {
            var list = new List<DBDictionaryEntry>();
            for (int i = 0; i < _keys.Count; i++) if (!_values[i].IsErased) list.Add(new DBDictionaryEntry(_keys[i], _values[i]));
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Stand-in for AutoCAD's Property type: only named by the code (a using alias), never used.</summary>
    public class Property { }

    public class Xrecord : DBObject, IEnumerable<TypedValue>
    {
        private ResultBuffer _data;
        public IEnumerator<TypedValue> GetEnumerator() => ((IEnumerable<TypedValue>)(_data?.AsArray() ?? new TypedValue[0])).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public ResultBuffer Data { get => _data == null ? null : new ResultBuffer(_data.AsArray()); set => _data = value == null ? null : new ResultBuffer(value.AsArray()); }
        public bool XlateReferences { get; set; } = true;
    }

    public struct TypedValue
    {
        public TypedValue(int typeCode) : this(typeCode, null) { }
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
        public override string ToString() => $"({TypeCode},{Value})";
        public override bool Equals(object obj) => obj is TypedValue t && t.TypeCode == TypeCode && Equals(t.Value, Value);
        public override int GetHashCode() => TypeCode ^ (Value?.GetHashCode() ?? 0);
    }

    [Newtonsoft.Json.JsonObject] // kept in the drawing by its values, not read back as a list
    public class ResultBuffer : IEnumerable<TypedValue>, IDisposable
    {
        // Kept as a list of plain pairs so the drawing file can hold them: code, kind of value, value.
        internal List<TypedValueData> _values = new List<TypedValueData>();

        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { foreach (var v in values) Add(v); }

        public void Add(TypedValue value) => _values.Add(TypedValueData.From(value));
        public void Add(object value) => Add((TypedValue)value);
        public TypedValue[] AsArray() => _values.Select(v => v.ToTypedValue()).ToArray();
        public IEnumerator<TypedValue> GetEnumerator() => ((IEnumerable<TypedValue>)AsArray()).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Frees nothing here; in AutoCAD disposing releases the buffer's native memory.
        /// </summary>
        public void Dispose() { }
    }

    public class TypedValueData
    {
        public short Code;
        public string Kind;
        public string Text;
        public double[] Numbers;
        public ObjectId Id;

        internal static TypedValueData From(TypedValue v)
        {
            var d = new TypedValueData { Code = v.TypeCode };
            switch (v.Value)
            {
                case null: d.Kind = "null"; break;
                case string s: d.Kind = "string"; d.Text = s; break;
                case double x: d.Kind = "double"; d.Numbers = new[] { x }; break;
                case short x: d.Kind = "short"; d.Numbers = new double[] { x }; break;
                case int x: d.Kind = "int"; d.Numbers = new double[] { x }; break;
                case long x: d.Kind = "long"; d.Text = x.ToString(System.Globalization.CultureInfo.InvariantCulture); break;
                case bool x: d.Kind = "bool"; d.Numbers = new double[] { x ? 1 : 0 }; break;
                case byte x: d.Kind = "byte"; d.Numbers = new double[] { x }; break;
                case ObjectId x: d.Kind = "id"; d.Id = x; break;
                case Point3d p: d.Kind = "point3d"; d.Numbers = new[] { p.X, p.Y, p.Z }; break;
                case Point2d p: d.Kind = "point2d"; d.Numbers = new[] { p.X, p.Y }; break;
                case Vector3d p: d.Kind = "vector3d"; d.Numbers = new[] { p.X, p.Y, p.Z }; break;
                case byte[] b: d.Kind = "bytes"; d.Text = Convert.ToBase64String(b); break;
                default: d.Kind = "string"; d.Text = Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture); break;
            }
            return d;
        }

        internal TypedValue ToTypedValue()
        {
            object value;
            switch (Kind)
            {
                case "null": value = null; break;
                case "double": value = Numbers[0]; break;
                case "short": value = (short)Numbers[0]; break;
                case "int": value = (int)Numbers[0]; break;
                case "long": value = long.Parse(Text, System.Globalization.CultureInfo.InvariantCulture); break;
                case "bool": value = Numbers[0] != 0; break;
                case "byte": value = (byte)Numbers[0]; break;
                case "id": value = Id; break;
                case "point3d": value = new Point3d(Numbers[0], Numbers[1], Numbers[2]); break;
                case "point2d": value = new Point2d(Numbers[0], Numbers[1]); break;
                case "vector3d": value = new Vector3d(Numbers[0], Numbers[1], Numbers[2]); break;
                case "bytes": value = Convert.FromBase64String(Text); break;
                default: value = Text; break;
            }
            return new TypedValue(Code, value);
        }
    }

    public enum DxfCode
    {
        Invalid = -9999, Operator = -4, Start = 0, Text = 1, XRefPath = 1, BlockName = 2, AttributeTag = 2, ShapeName = 2, SymbolTableName = 2, MlineStyleName = 2, SymbolTableRecordName = 2,
        AttributePrompt = 3, DimStyleName = 3, LinetypeProse = 3, TextFontFile = 3, Description = 3, DimPostString = 3, TextBigFontFile = 4, DimensionAlternativePrefixSuffix = 4,
        CLShapeName = 4, SymbolTableRecordComments = 4, Handle = 5, DimensionBlock = 5, LinetypeName = 6, TextStyleName = 7, LayerName = 8, CLShapeText = 9,
        XCoordinate = 10, YCoordinate = 20, ZCoordinate = 30, Elevation = 38, Thickness = 39, Real = 40, TxtSize = 40, ViewportHeight = 40, Angle = 50,
        Visibility = 60, LayerLinetype = 61, Color = 62, HasSubentities = 66, ViewportVisibility = 67, ViewportActive = 68, ViewportNumber = 69, Int16 = 70,
        Int32 = 90, NormalX = 210, NormalY = 220, NormalZ = 230, Subclass = 100, ControlString = 102, DimVarHandle = 105, UcsOrg = 110, UcsOrientationX = 111,
        UcsOrientationY = 112, XReal = 140, ViewBrightness = 141, ViewContrast = 142, Int64 = 160, XInt16 = 170, NormalizedTextHeight = 220, Int8 = 280,
        RenderMode = 281, Bool = 290, XTextString = 300, BinaryChunk = 310, ArbitraryHandle = 320, SoftPointerId = 330, HardPointerId = 340, SoftOwnershipId = 350,
        HardOwnershipId = 360, LineWeight = 370, PlotStyleNameType = 380, PlotStyleNameId = 390, ExtendedInt16 = 400, LayoutName = 410, ColorRgb = 420, ColorName = 430,
        Alpha = 440, GradientObjType = 450, GradientPatType = 451, GradientTintType = 452, GradientColCount = 453, GradientAngle = 460, GradientShift = 461,
        GradientTintVal = 462, GradientColVal = 463, GradientName = 470, Comment = 999, ExtendedDataAsciiString = 1000, ExtendedDataRegAppName = 1001,
        ExtendedDataControlString = 1002, ExtendedDataLayerName = 1003, ExtendedDataBinaryChunk = 1004, ExtendedDataHandle = 1005, ExtendedDataXCoordinate = 1010,
        ExtendedDataWorldXCoordinate = 1011, ExtendedDataWorldXDisp = 1012, ExtendedDataWorldXDir = 1013, ExtendedDataReal = 1040, ExtendedDataDist = 1041,
        ExtendedDataScale = 1042, ExtendedDataInteger16 = 1070, ExtendedDataInteger32 = 1071
    }

    public enum LineSpacingStyle { AtLeast = 1, Exactly = 2 }
}
