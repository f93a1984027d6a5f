/*
 * Looks up, imports and inserts blocks in AutoCAD databases and documents. HasBlock is the shared
 * lookup; both import methods call it first and return the block table record that is already
 * there, reading the source drawing only when the name is missing. ImportBlockFromDwg copies one
 * named block out of a separate drawing, while ImportDwgAsBlock turns a whole drawing file into a
 * block named after the file. TryInsertBlockReference places a reference to an existing block in
 * model space and fills its attributes from a tag-to-text dictionary. The methods that write lock
 * the document around their changes.
 */
using System;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

using System.Collections.Generic;
using System.IO;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class BlockExtensions
    {
        [Obsolete("Use HasBlock instead. Obsolete since 01.08.2019.")]
        public static ObjectId<BlockTableRecord> ExistsBlock(this Database db, string blockName)
        {
            // Does the same lookup as HasBlock but returns only the id, which is null when the
            // name is not in the block table.
            return TransactionHelper.Wrap(db,
              ta =>
              {
                  var blockTable = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                  if (blockTable.Has(blockName))
                  {
                      return blockTable[blockName];
                  }
                  return ObjectId.Null;

              });
        }

        public static bool HasBlock(this Database db, string blockName, out ObjectId<BlockTableRecord> blockTableRecord)
        {
            // The lookup runs inside its own wrapped transaction, and only the id leaves it.
            // Callers get no open object and can read the record later in a transaction of their
            // own.
            blockTableRecord = TransactionHelper.Wrap(db,
              ta =>
              {
                  var blockTable = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                  if (blockTable.Has(blockName))
                  {
                      return blockTable[blockName];
                  }
                  return ObjectId.Null;

              });
            // The boolean comes from the id itself, so a missing name gives false together with a
            // null id in the out parameter.
            return !blockTableRecord.IsNull;
        }

        /// <summary>
        /// Imports the named block from the given .dwg file into the document, unless the document already holds it.
        /// </summary>
        public static ObjectId<BlockTableRecord> ImportBlockFromDwg(this Document doc, FileInfo dwg, string blockName)
        {
            ObjectId<BlockTableRecord> br;
            if (doc.Database.HasBlock(blockName, out br))
            {
                return br;
            }
            else
            {
                // A missing source file returns a null id instead of throwing, unlike
                // ImportDwgAsBlock.
                if (!dwg.Exists)
                {
                    return ObjectId<BlockTableRecord>.Null;
                }
            }

            return TransactionHelper.Wrap(doc.Database,
                (ta) =>
                {
                    ObjectId result;
                    using (doc.LockDocument())
                    {
                        result = doc.Database.BlockTableId;
                        var blockTable = result.GetObject(OpenMode.ForWrite) as BlockTable;
                        // An empty side database with no default drawing and no document, which
                        // only holds the source file while the block is copied out.
                        var importFromDb = new Database(false, true);
                        try
                        {
                            importFromDb.ReadDwgFile(dwg.FullName, FileOpenMode.OpenForReadAndReadShare, true, string.Empty);

                            // A second wrapped transaction runs on the side database, nested in
                            // the one on the document database.
                            result = TransactionHelper.Wrap(importFromDb,
                                (__) =>
                                {
                                    ObjectId<BlockTableRecord> block;
                                    if (importFromDb.HasBlock(blockName, out block))
                                    {
                                        var idsToClone = new ObjectIdCollection
                                            (
                                            new[]
                                            {
                                              block.TheId
                                            }
                                            );
                                        // Clones the block's record into the document's block
                                        // table. With Replace, a record of the same name already
                                        // in the target is overwritten instead of being skipped.
                                        importFromDb.WblockCloneObjects(idsToClone, blockTable.ObjectId, new IdMapping(),
                                            DuplicateRecordCloning.Replace, false);

                                        // After cloning, the target table's indexer looks the name
                                        // up again, which yields the id of the copy in the
                                        // document, not the source id.
                                        return blockTable[blockName];
                                    }
                                    // The file exists but has no block of that name, so the caller
                                    // gets a null id.
                                    return ObjectId.Null;
                                });
                        }
                        finally
                        {
                            if (blockTable != null)
                            {
                                blockTable.Dispose();
                            }
                            // The side database is disposed even when reading or cloning throws.
                            importFromDb.Dispose();
                        }
                    }
                    return result;
                });
        }

        /// <summary>
        /// Imports a .dwg file as a block in the current document.
        /// </summary>
        /// <param name="doc">The AutoCAD document to operate in.</param>
        /// <param name="import">The <see cref="FileInfo"/> for the wanted .dwg file.</param>
        /// <returns>Returns an <see cref="ObjectId"/> that references the wanted block table record.</returns>
        /// <remarks>
        /// If a block with the same name as the name of the .dwg file already exists within the current document,
        /// the existing block is returned.
        /// </remarks>
        public static ObjectId ImportDwgAsBlock(this Document doc, FileInfo import)
        {
            // The block name is the file name without its extension, so a file named Valve.dwg
            // gives the block Valve.
            var blockName = Path.GetFileNameWithoutExtension(import.Name);

            if (doc.Database.HasBlock(blockName, out var blockTableRecord))
            {
                return blockTableRecord;
            }
            else if (!import.Exists || import.Extension.ToLower() != ".dwg")
            {
                // Raised when the file is missing or its extension, compared in lower case, is not
                // .dwg. A name ending in .DWG therefore passes.
                throw new ArgumentException("Ungültigen Zeichnungspfad übergeben", nameof(import));
            }
            else
            {
                return TransactionHelper.Wrap(doc.Database,
                (ta) =>
                {
                    var blockDb = new Database(false, true);
                    try
                    {
                        blockDb.ReadDwgFile(import.FullName, FileOpenMode.OpenForReadAndAllShare, false, "");
                        using (doc.LockDocument())
                        {
                            // Builds a block named after the file from the side database's
                            // drawing. The true argument keeps the source database as it is, so it
                            // can be disposed afterwards.
                            return doc.Database.Insert(blockName, blockDb, true);
                        }
                    }
                    finally
                    {
                        blockDb.Dispose();
                    }
                });
            }
        }

        public static ObjectId<BlockReference> TryInsertBlockReference(this Document doc, string blockName,
            Point3d position, IDictionary<string, string> attributes, string layerToInsertOn = null)
        {
            return TransactionHelper.Wrap(doc.Database,
              (ta) =>
              {
                  // The table is only read here. A name that is not defined returns a null id, and
                  // nothing is added.
                  var bt = doc.Database.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                  if (bt.Has(blockName))
                  {
                      var blockr = bt[blockName];

                      var blockReference = new BlockReference(position, blockr);

                      if (!string.IsNullOrWhiteSpace(layerToInsertOn))
                      {
                          // The layer is created before it is assigned, so the reference points to
                          // a layer record that exists in the table.
                          doc.Database.CreateLayer(layerToInsertOn);
                          blockReference.Layer = layerToInsertOn;
                      }

                      ObjectId newId;
                      using (doc.LockDocument())
                      {
                          var space = SymbolUtilityServices.GetBlockModelSpaceId(doc.Database);
                          var odt = space.GetObject(OpenMode.ForWrite) as BlockTableRecord;
                          // The reference goes into model space and is registered with the
                          // transaction before its attributes are built.
                          newId = odt.AppendEntity(blockReference);
                          ta.AddNewlyCreatedDBObject(blockReference, true);

                          var bd = blockr.GetObject(OpenMode.ForRead) as BlockTableRecord;
                          // Walks the block definition's entities. Only attribute definitions get
                          // a matching attribute reference, and all other entities are skipped.
                          foreach (ObjectId a in bd)
                          {
                              var attribdef = a.GetObject(OpenMode.ForRead) as AttributeDefinition;
                              if (attribdef != null)
                              {
                                  var ar = new AttributeReference();
                                  ar.SetPropertiesFrom(attribdef);
                                  // Places the attribute using the reference's transform, so its
                                  // position follows the insertion point given as position.
                                  ar.SetAttributeFromBlock(attribdef, blockReference.BlockTransform);

                                  // Tags that are not in the dictionary keep the definition's
                                  // default text, and keys that match no tag are ignored.
                                  if (attributes.ContainsKey(ar.Tag))
                                  {
                                      ar.TextString = attributes[ar.Tag];
                                  }

                                  blockReference.AttributeCollection.AppendAttribute(ar);
                                  ta.AddNewlyCreatedDBObject(ar, true);
                              }
                          }

                      }

                      return new ObjectId<BlockReference>(newId);
                  }
                  else
                  {
                      return ObjectId<BlockReference>.Null;
                  }
              });
        }
    }
}
