// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): the drawing, kept in memory and read from /
// written to the stand-in's own plain text drawing format (JSON, see DrawingFormat), not DWG.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DwgVersion { Current = 36, AC1800 = 23, AC1015 = 23, AC1024 = 31, AC1027 = 33, AC1032 = 36, Newest = 36 }
    public enum FileOpenMode { OpenForReadAndReadShare = 1, OpenForReadAndWriteNoShare = 2, OpenForReadAndAllShare = 3, OpenTryForReadShare = 4 }

    public sealed partial class Database : IDisposable
    {
        internal Dictionary<long, DBObject> _objects = new Dictionary<long, DBObject>();
        internal long _nextHandle = 1;
        internal Dictionary<string, ObjectId> _header = new Dictionary<string, ObjectId>();

        public Database() : this(true, true) { }

        /// <summary>
        /// noDocument is ignored in this stub; in AutoCAD it decides whether the new database is
        /// tied to the current document.
        /// </summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            TransactionManager = new TransactionManager(this);
            if (buildDefaultDrawing) BuildDefault();
        }

        public string Filename { get; private set; } = string.Empty;
        public string OriginalFileName => Filename;
        public TransactionManager TransactionManager { get; }
        public bool IsDisposed { get; private set; }

        public event ObjectEventHandler ObjectAppended;
        public event ObjectEventHandler ObjectModified;
        public event ObjectErasedEventHandler ObjectErased;
        public event EventHandler BeginSave;

        public ObjectId BlockTableId => Header("BlockTable");
        public ObjectId LayerTableId => Header("LayerTable");
        public ObjectId TextStyleTableId => Header("TextStyleTable");
        public ObjectId LinetypeTableId => Header("LinetypeTable");
        public ObjectId DimStyleTableId => Header("DimStyleTable");
        public ObjectId RegAppTableId => Header("RegAppTable");
        public ObjectId ViewTableId => Header("ViewTable");
        public ObjectId UcsTableId => Header("UcsTable");
        public ObjectId ViewportTableId => Header("ViewportTable");
        public ObjectId NamedObjectsDictionaryId => Header("NamedObjects");
        public ObjectId GroupDictionaryId => GetNamedDictionary("ACAD_GROUP");
        public ObjectId LayoutDictionaryId => GetNamedDictionary("ACAD_LAYOUT");
        public ObjectId MLeaderStyleDictionaryId => GetNamedDictionary("ACAD_MLEADERSTYLE");
        public ObjectId TableStyleDictionaryId => GetNamedDictionary("ACAD_TABLESTYLE");
        public ObjectId ModelSpaceId => ((BlockTable)Find(BlockTableId.OldId))[BlockTableRecord.ModelSpace];
        public ObjectId CurrentSpaceId => Header("CurrentSpace").IsNull ? ModelSpaceId : Header("CurrentSpace");
        /// <summary>False while a layout's paper space is current (header entry "CurrentSpace").</summary>
        public ObjectId PaperSpaceVportId { get; set; }
        public bool TileMode { get => CurrentSpaceId == ModelSpaceId; set => _header["CurrentSpace"] = value ? ModelSpaceId : SymbolUtilityServices.GetBlockPaperSpaceId(this); }
        public ObjectId Clayer { get => Header("Clayer"); set => _header["Clayer"] = value; }
        public ObjectId Textstyle { get => Header("Textstyle"); set => _header["Textstyle"] = value; }
        public ObjectId Celtype { get => Header("Celtype"); set => _header["Celtype"] = value; }
        public ObjectId ContinuousLinetype => ((LinetypeTable)Find(LinetypeTableId.OldId))["Continuous"];
        public ObjectId ByLayerLinetype => ((LinetypeTable)Find(LinetypeTableId.OldId))["ByLayer"];
        public ObjectId ByBlockLinetype => ((LinetypeTable)Find(LinetypeTableId.OldId))["ByBlock"];
        public ObjectId LayerZero => ((LayerTable)Find(LayerTableId.OldId))["0"];
        public ObjectId Dimstyle { get => Header("Dimstyle"); set => _header["Dimstyle"] = value; }
        public double Ltscale { get; set; } = 1.0;
        public double Textsize { get; set; } = 2.5;
        public Autodesk.AutoCAD.Geometry.Point3d Insbase { get; set; }
        public Autodesk.AutoCAD.Geometry.Point3d Extmin { get; set; }
        public Autodesk.AutoCAD.Geometry.Point3d Extmax { get; set; }
        public UnitsValue Insunits { get; set; } = UnitsValue.Meters;
        [NonSerialized] private ObjectContextManager _objectContextManager;
        public ObjectContextManager ObjectContextManager => _objectContextManager ??= new ObjectContextManager();
        public int Measurement { get; set; } = 1;
        public int Lunits { get; set; } = 2;
        public bool AnnoAllVisible { get; set; } = true;
        public int Luprec { get; set; } = 3;

        private ObjectId Header(string key) => _header.TryGetValue(key, out var id) ? id : ObjectId.Null;

        private ObjectId GetNamedDictionary(string key)
        {
            var nod = (DBDictionary)Find(NamedObjectsDictionaryId.OldId);
            return nod.Contains(key) ? nod.GetAt(key) : ObjectId.Null;
        }

        internal void BuildDefault()
        {
            var nod = new DBDictionary();
            _header["NamedObjects"] = AddObject(nod, ObjectId.Null);
            var blocks = new BlockTable();
            _header["BlockTable"] = AddObject(blocks, ObjectId.Null);
            _header["LayerTable"] = AddObject(new LayerTable(), ObjectId.Null);
            _header["TextStyleTable"] = AddObject(new TextStyleTable(), ObjectId.Null);
            _header["LinetypeTable"] = AddObject(new LinetypeTable(), ObjectId.Null);
            _header["DimStyleTable"] = AddObject(new DimStyleTable(), ObjectId.Null);
            _header["RegAppTable"] = AddObject(new RegAppTable(), ObjectId.Null);
            _header["ViewTable"] = AddObject(new ViewTable(), ObjectId.Null);
            _header["UcsTable"] = AddObject(new UcsTable(), ObjectId.Null);
            _header["ViewportTable"] = AddObject(new ViewportTable(), ObjectId.Null);
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            blocks.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
            var linetypes = (LinetypeTable)Find(LinetypeTableId.OldId);
            linetypes.Add(new LinetypeTableRecord { Name = "ByBlock" });
            linetypes.Add(new LinetypeTableRecord { Name = "ByLayer" });
            _header["Celtype"] = linetypes.Add(new LinetypeTableRecord { Name = "Continuous", AsciiDescription = "Solid line" });
            var layers = (LayerTable)Find(LayerTableId.OldId);
            _header["Clayer"] = layers.Add(new LayerTableRecord { Name = "0", LinetypeObjectId = linetypes["Continuous"] });
            var styles = (TextStyleTable)Find(TextStyleTableId.OldId);
            _header["Textstyle"] = styles.Add(new TextStyleTableRecord { Name = "Standard", FileName = "txt" });
            _header["Dimstyle"] = ((DimStyleTable)Find(DimStyleTableId.OldId)).Add(new DimStyleTableRecord { Name = "Standard" });
            ((RegAppTable)Find(RegAppTableId.OldId)).Add(new RegAppTableRecord { Name = "ACAD" });
            // These named dictionaries start empty in this stub, so the layout dictionary holds no
            // layouts, unlike the default drawing AutoCAD builds, which has the Model and Layout1
            // layouts.
            foreach (var name in new[] { "ACAD_GROUP", "ACAD_LAYOUT", "ACAD_MLEADERSTYLE", "ACAD_TABLESTYLE" })
                nod.SetAt(name, new DBDictionary());
            foreach (var o in _objects.Values) { o._writeEnabled = false; o._isNew = false; }
        }

        internal bool Contains(long handle) => _objects.ContainsKey(handle);

        internal DBObject Find(long handle) => _objects.TryGetValue(handle, out var o) ? o : null;

        /// <summary>Makes the object resident: gives it the next handle and its owner.</summary>
        internal ObjectId AddObject(DBObject obj, ObjectId owner)
        {
            if (obj._database != null) throw new Exception(ErrorStatus.InvalidInput, "eAlreadyInDb");
            obj._database = this;
            obj._handle = _nextHandle++;
            obj._owner = owner;
            obj._isNew = true;
            obj._writeEnabled = true;
            _objects[obj._handle] = obj;
            TransactionManager.TopTransaction?.Created(obj);
            ObjectAppended?.Invoke(this, new ObjectEventArgs(obj));
            return obj.ObjectId;
        }

        internal void Remove(DBObject obj)
        {
            _objects.Remove(obj._handle);
            obj._database = null;
        }

        internal void Swap(DBObject a, DBObject b)
        {
            long ha = a._handle, hb = b._handle;
            a._handle = hb; b._handle = ha;
            _objects[hb] = a; _objects[ha] = b;
        }

        internal DBObject Open(ObjectId id, OpenMode mode, bool openErased)
        {
            if (id.IsNull) throw new Exception(ErrorStatus.NullObjectId);
            if (!ReferenceEquals(id.Database, this)) throw new Exception(ErrorStatus.WrongDatabase);
            var obj = Find(id.OldId) ?? throw new Exception(ErrorStatus.KeyNotFound);
            if (obj._erased && !openErased) throw new Exception(ErrorStatus.WasErased);
            if (mode == OpenMode.ForWrite) obj._writeEnabled = true;
            return obj;
        }

        internal void OnModified(DBObject obj)
        {
            obj.RaiseModified();
            ObjectModified?.Invoke(this, new ObjectEventArgs(obj));
        }

        internal void OnErased(DBObject obj, bool erased) => ObjectErased?.Invoke(this, new ObjectErasedEventArgs(obj, erased));

        /// <summary>
        /// createIfNotFound and identifier are ignored in this stub, and a handle not in the
        /// drawing always throws; in AutoCAD, passing true for createIfNotFound gives an id for a
        /// handle that is not yet in the drawing.
        /// </summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            if (Contains(objHandle.Value)) return new ObjectId(this, objHandle.Value);
            throw new Exception(ErrorStatus.NullHandle);
        }

        /// <summary>The next handle to be given out; every object's handle is below it.</summary>
        public Handle Handseed => new Handle(_nextHandle);

        public bool TryGetObjectId(Handle objHandle, out ObjectId id)
        {
            id = Contains(objHandle.Value) ? new ObjectId(this, objHandle.Value) : ObjectId.Null;
            return !id.IsNull;
        }

        internal IEnumerable<DBObject> AllObjects => _objects.Values.ToList();

        /// <summary>
        /// Mode, code page conversion and password are ignored in this stub, and the file is read
        /// as this stub's JSON text, whereas AutoCAD reads a DWG file.
        /// </summary>
        public void ReadDwgFile(string fileName, FileShare mode, bool allowCPConversion, string password) => Read(fileName);
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password) => Read(fileName);
        public void ReadDwgFile(string fileName, FileShare mode, bool allowCPConversion, string password, bool ignoreDbPassword) => Read(fileName);

        private void Read(string fileName)
        {
            if (!File.Exists(fileName)) throw new Exception(ErrorStatus.FileNotFound, "eFileNotFound: " + fileName);
            DrawingFormat.Read(this, File.ReadAllText(fileName));
            Filename = Path.GetFullPath(fileName);
        }

        /// <summary>
        /// An empty body in this stub; in AutoCAD it loads every object into memory and, when
        /// closeFile is true, releases the file.
        /// </summary>
        public void CloseInput(bool closeFile) { }

        /// <summary>
        /// The version is ignored in this stub, and the drawing is written as JSON text, whereas
        /// AutoCAD writes DWG in the requested format.
        /// </summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            BeginSave?.Invoke(this, EventArgs.Empty);
            File.WriteAllText(fileName, DrawingFormat.Write(this));
            Filename = Path.GetFullPath(fileName);
        }

        /// <summary>
        /// bBakAndRename and security are ignored in this stub.
        /// </summary>
        public void SaveAs(string fileName, bool bBakAndRename, DwgVersion version, object security) => SaveAs(fileName, version);

        public void Save() => SaveAs(Filename, DwgVersion.Current);

        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            // block records go into the block table; entities into the model space named
            if (identifiers.Count > 0 && !(identifiers[0].Database.Find(identifiers[0].OldId) is BlockTableRecord))
                Cloning.CloneEntities(id.Database, identifiers, mapping, cloning);
            else
                Cloning.CloneBlocks(id.Database, identifiers, mapping, cloning);
        }

        /// <summary>Writes the entities (with the blocks they use) into the output drawing's model space (the stand-in does not move them by the base point).</summary>
        public void Wblock(Database outputDatabase, ObjectIdCollection outObjIds, Autodesk.AutoCAD.Geometry.Point3d basePoint, DuplicateRecordCloning cloning)
            => Cloning.CloneEntities(outputDatabase, outObjIds, new IdMapping(), cloning);

        /// <summary>A new drawing holding a copy of the whole drawing (through the stand-in's format); this drawing keeps its file name.</summary>
        public Database Wblock()
        {
            var copy = new Database(false, true);
            DrawingFormat.Read(copy, DrawingFormat.Write(this));
            return copy;
        }

        /// <summary>Defines (or redefines) the block <paramref name="blockName"/> from the source database's model space.</summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            // preserveSourceDatabase is ignored in this stub, which only reads the source; in
            // AutoCAD, passing false may move objects out of the source drawing.
            var mapping = new IdMapping();
            var copies = new List<DBObject>();
            var id = Cloning.CloneBlock(this, (BlockTableRecord)dataBase.Find(dataBase.ModelSpaceId.OldId), blockName, mapping, DuplicateRecordCloning.Replace, copies);
            foreach (var copy in copies) Cloning.Remap(copy, mapping);
            return id;
        }

        /// <summary>Copies the source's model space entities into this model space, transformed.</summary>
        public void Insert(Autodesk.AutoCAD.Geometry.Matrix3d transform, Database dataBase, bool preserveSourceDatabase)
        {
            var mapping = new IdMapping();
            var copies = new List<Entity>();
            var modelSpace = (BlockTableRecord)Find(ModelSpaceId.OldId);
            modelSpace.UpgradeOpen();
            foreach (var entityId in (BlockTableRecord)dataBase.Find(dataBase.ModelSpaceId.OldId))
            {
                var entity = (Entity)DrawingFormat.CreateCopy(dataBase.Find(entityId.OldId));
                modelSpace.AppendEntity(entity);
                mapping.Add(new IdPair(entityId, entity.ObjectId, true));
                copies.Add(entity);
            }
            foreach (var copy in copies)
            {
                Cloning.Remap(copy, mapping);
                if (!transform.Equals(Autodesk.AutoCAD.Geometry.Matrix3d.Identity)) copy.TransformBy(transform);
            }
        }

        public void LoadLineTypeFile(string lineTypeName, string fileName) => Cloning.LoadLineType(this, lineTypeName, fileName);

        /// <summary>
        /// Only sets the flag in this stub; in AutoCAD, Dispose releases the native database.
        /// </summary>
        public void Dispose() { IsDisposed = true; }
    }

    public static class SymbolUtilityServices
    {
        public const string LayerZeroName = "0";
        public static ObjectId GetBlockModelSpaceId(Database db) => db.ModelSpaceId;
        public static ObjectId GetBlockPaperSpaceId(Database db) => ((BlockTable)db.Find(db.BlockTableId.OldId))[BlockTableRecord.PaperSpace];
        public static ObjectId GetLinetypeContinuousId(Database db) => db.ContinuousLinetype;
        public static ObjectId GetLinetypeByLayerId(Database db) => db.ByLayerLinetype;
        public static ObjectId GetLayerZeroId(Database db) => db.LayerZero;
        public static ObjectId GetTextStyleStandardId(Database db) => ((TextStyleTable)db.Find(db.TextStyleTableId.OldId))["Standard"];
        public static bool IsBlockModelSpaceName(string name) => string.Equals(name, BlockTableRecord.ModelSpace, StringComparison.OrdinalIgnoreCase);
        public static bool IsBlockPaperSpaceName(string name) => name != null && name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase);
        public static bool IsLayerZeroName(string name) => name == "0";
        public static void ValidateSymbolName(string name, bool allowVerticalBar)
        {
            // Names of special records (*Model_Space, anonymous blocks) start with "*".
            if (name != null && name.StartsWith("*")) name = name.Substring(1);
            if (string.IsNullOrEmpty(name) || name.IndexOfAny("<>/\\\":;?*=`".ToCharArray()) >= 0 || (!allowVerticalBar && name.Contains("|")))
                throw new Exception(ErrorStatus.InvalidInput, "eInvalidSymbolTableName");
        }
        public static string RepairSymbolName(string name, bool allowVerticalBar)
        {
            var chars = name.Select(c => "<>/\\\":;?*=`".IndexOf(c) >= 0 || (!allowVerticalBar && c == '|') ? '_' : c).ToArray();
            return new string(chars);
        }
    }

    public static class HostApplicationServices
    {
        [ThreadStatic] private static Database _working;
        public static Database WorkingDatabase
        {
            get => _working ?? Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument?.Database;
            set => _working = value;
        }
        public static HostApplicationServicesCurrent Current { get; } = new HostApplicationServicesCurrent();
    }

    public class HostApplicationServicesCurrent
    {
        /// <summary>
        /// Only checks the path as given, relative to the current directory; AutoCAD also searches
        /// its support paths and the drawing's folder.
        /// </summary>
        public string FindFile(string fileName, Database database, FindFileHint hint) => File.Exists(fileName) ? Path.GetFullPath(fileName) : throw new Exception(ErrorStatus.FileNotFound);
        /// <summary>
        /// A fixed key in this stub, without the release and product parts that AutoCAD appends.
        /// </summary>
        public string UserRegistryProductRootKey => "Software\\Autodesk\\AutoCAD";
        public string MachineRegistryProductRootKey => "Software\\Autodesk\\AutoCAD";
    }

    public enum FindFileHint { Default = 0, FontFile = 1, CompiledShapeFile = 2, TrueTypeFontFile = 3, EmbeddedImageFile = 4, XRefDrawing = 5, PatternFile = 6, ArxApplication = 7, FontMapFile = 8, UnderlayFile = 9 }
}
