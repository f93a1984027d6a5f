// Stand-in for the AutoCAD .NET API (Autodesk.AutoCAD.DatabaseServices): copying objects between databases
// (Database.WblockCloneObjects / Insert, IdMapping, DuplicateRecordCloning) and loading line types from a .lin file.
// A block record is copied with its entities; ids in the copies that point at copied objects are mapped to the copies,
// other ids into the source database become null.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum DuplicateRecordCloning { NotApplicable = 0, Ignore = 1, Replace = 2, Xref = 3, MangleName = 4, Merge = 5 }

    public sealed class IdPair
    {
        public IdPair(ObjectId key, ObjectId value, bool isCloned) { Key = key; Value = value; IsCloned = isCloned; }
        public ObjectId Key { get; }
        public ObjectId Value { get; }
        public bool IsCloned { get; }
    }

    public sealed class IdMapping : RXObject, IEnumerable<IdPair>
    {
        private readonly Dictionary<ObjectId, IdPair> _pairs = new Dictionary<ObjectId, IdPair>();
        public IdPair this[ObjectId key] => _pairs.TryGetValue(key, out var p) ? p : throw new Exception(ErrorStatus.KeyNotFound);
        public bool Contains(ObjectId key) => _pairs.ContainsKey(key);
        public void Add(IdPair pair) => _pairs[pair.Key] = pair;
        public IEnumerator<IdPair> GetEnumerator() => _pairs.Values.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    internal static class Cloning
    {
        /// <summary>Copies the source block records (with their entities) into the target's block table.</summary>
        internal static void CloneBlocks(Database target, IEnumerable<ObjectId> ids, IdMapping mapping, DuplicateRecordCloning cloning)
        {
            var copies = new List<DBObject>();
            foreach (var id in ids)
            {
                var source = (BlockTableRecord)id.Database.Find(id.OldId);
                CloneBlock(target, source, source.Name, mapping, cloning, copies);
            }
            foreach (var copy in copies) Remap(copy, mapping);
        }

        internal static ObjectId CloneBlock(Database target, BlockTableRecord source, string name, IdMapping mapping, DuplicateRecordCloning cloning, List<DBObject> copies)
        {
            var table = (BlockTable)target.Find(target.BlockTableId.OldId);
            table.UpgradeOpen();
            BlockTableRecord record;
            if (table.Has(name))
            {
                record = (BlockTableRecord)target.Find(table[name].OldId);
                mapping.Add(new IdPair(source.ObjectId, record.ObjectId, cloning == DuplicateRecordCloning.Replace));
                // Here every mode other than Replace keeps the existing record, as Ignore does. In
                // AutoCAD, MangleName copies the block under a new name instead.
                if (cloning != DuplicateRecordCloning.Replace) return record.ObjectId;
                record.UpgradeOpen();
                foreach (var old in record.ToList()) { var e = target.Find(old.OldId); e.UpgradeOpen(); e.Erase(true); }
            }
            else
            {
                record = (BlockTableRecord)DrawingFormat.CreateCopy(source);
                record._entities = new List<ObjectId>();
                record.Name = name;
                table.Add(record);
                mapping.Add(new IdPair(source.ObjectId, record.ObjectId, true));
                copies.Add(record);
            }
            foreach (var entityId in source)
            {
                var entity = (Entity)DrawingFormat.CreateCopy(source.Database.Find(entityId.OldId));
                record.AppendEntity(entity);
                mapping.Add(new IdPair(entityId, entity.ObjectId, true));
                copies.Add(entity);
            }
            return record.ObjectId;
        }

        /// <summary>
        /// Copies the entities into the target's model space, with their attributes and the blocks they reference
        /// (nested ones too; a block the target has already is kept unless cloning is Replace).
        /// </summary>
        internal static void CloneEntities(Database target, IEnumerable<ObjectId> ids, IdMapping mapping, DuplicateRecordCloning cloning)
        {
            var copies = new List<DBObject>();
            var space = (BlockTableRecord)target.Find(target.ModelSpaceId.OldId);
            space.UpgradeOpen();
            foreach (var id in ids) CopyEntity(target, space, id, mapping, cloning, copies);
            foreach (var copy in copies) Remap(copy, mapping);
        }

        private static void CopyEntity(Database target, BlockTableRecord owner, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, List<DBObject> copies)
        {
            var source = id.Database.Find(id.OldId);
            var reference = source as BlockReference;
            if (reference != null && !reference.BlockTableRecord.IsNull && !mapping.Contains(reference.BlockTableRecord))
            {
                var block = (BlockTableRecord)id.Database.Find(reference.BlockTableRecord.OldId);
                var table = (BlockTable)target.Find(target.BlockTableId.OldId);
                // As in CloneBlock, every mode but Replace reuses the target's block of that name.
                if (table.Has(block.Name) && cloning != DuplicateRecordCloning.Replace)
                    mapping.Add(new IdPair(block.ObjectId, table[block.Name], false));
                else
                {
                    var record = (BlockTableRecord)DrawingFormat.CreateCopy(block);
                    record._entities = new List<ObjectId>();
                    table.UpgradeOpen();
                    if (table.Has(block.Name)) { var old = target.Find(table[block.Name].OldId); old.UpgradeOpen(); old.Erase(true); }
                    table.Add(record);
                    mapping.Add(new IdPair(block.ObjectId, record.ObjectId, true));
                    copies.Add(record);
                    foreach (var entityId in block) CopyEntity(target, record, entityId, mapping, cloning, copies);
                }
            }
            var entity = (Entity)DrawingFormat.CreateCopy(source);
            owner.AppendEntity(entity);
            mapping.Add(new IdPair(id, entity.ObjectId, true));
            copies.Add(entity);
            if (reference == null) return;
            foreach (ObjectId attributeId in reference.AttributeCollection)
            {
                var attribute = DrawingFormat.CreateCopy(id.Database.Find(attributeId.OldId));
                mapping.Add(new IdPair(attributeId, target.AddObject(attribute, entity.ObjectId), true));
                copies.Add(attribute);
            }
        }

        /// <summary>Points the copy's ids at the copies of what they named; ids left in another database become null.</summary>
        internal static void Remap(DBObject copy, IdMapping mapping)
        {
            ObjectId Map(ObjectId id) => id.IsNull || id.Database == copy.Database ? id : mapping.Contains(id) ? mapping[id].Value : ObjectId.Null;
            foreach (var field in DrawingFormat.Fields(copy.GetType()))
            {
                if (field.FieldType == typeof(ObjectId)) field.SetValue(copy, Map((ObjectId)field.GetValue(copy)));
                else if (field.GetValue(copy) is List<ObjectId> list) for (int i = 0; i < list.Count; i++) list[i] = Map(list[i]);
            }
        }

        /// <summary>Adds the named line type from a .lin file ("*NAME,description" lines), looked up as given or beside the drawing.</summary>
        internal static void LoadLineType(Database db, string name, string fileName)
        {
            // Only the given path and the drawing's folder are tried. AutoCAD also searches its
            // support paths.
            var path = File.Exists(fileName) ? fileName : Path.Combine(Path.GetDirectoryName(db.Filename) ?? "", fileName);
            if (!File.Exists(path)) throw new Exception(ErrorStatus.FileNotFound, "eFileNotFound: " + fileName);
            var line = File.ReadLines(path).FirstOrDefault(l => l.StartsWith("*") && string.Equals(l.Substring(1).Split(',')[0].Trim(), name, System.StringComparison.OrdinalIgnoreCase));
            if (line == null) throw new Exception(ErrorStatus.UndefinedLinetype, "eUndefinedLinetype: " + name);
            var table = (LinetypeTable)db.Find(db.LinetypeTableId.OldId);
            table.UpgradeOpen();
            // Only the name and the description are kept. The pattern line that follows is not
            // read, whereas AutoCAD loads the dash pattern.
            if (!table.Has(name)) table.Add(new LinetypeTableRecord { Name = name, AsciiDescription = line.Contains(",") ? line.Substring(line.IndexOf(',') + 1) : "" });
        }
    }
}
