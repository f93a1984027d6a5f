/*
 * Looks up, imports and places block definitions in an AutoCAD drawing. Name lookups read the
 * block table inside the transaction that Wrap supplies. Both import methods first return a
 * definition already present under the name. Otherwise they read the .dwg into a side database and
 * bring its content into the current drawing while the document is locked. TryInsertBlockReference
 * then places a reference to a named definition in model space and fills in its attributes.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AutoCAD.Extensions.DatabaseServices
{
    public static class BlockExtensions
	{
		[Obsolete("Use HasBlock instead. Obsolete since 01.08.2019.")]
        public static ObjectId<BlockTableRecord> ExistsBlock(this Database db, string blockName)
        {
            // Returns the definition's id, or a null id when no block table entry has that name.
            return (ObjectId<BlockTableRecord>)db.Wrap
            (
                trans =>
                {
                    var block = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                    if (block.Has(blockName))
                    {
                        return block[blockName];
                    }
                    else
                    {
                        return ObjectId.Null;
                    }
                }
            );
        }
        public static bool HasBlock(this Database db, string blockName, out ObjectId<BlockTableRecord> blockTableRecord)
        {
            blockTableRecord = (ObjectId<BlockTableRecord>)db.Wrap
            (
                trans =>
                {
                    var block = db.BlockTableId.GetObject(OpenMode.ForRead) as BlockTable;
                    if (block.Has(blockName))
                    {
                        return block[blockName];
                    }
                    else
                    {
                        return ObjectId.Null;
                    }
                }
            );
            // True exactly when the lookup found a definition; the out id is a null id otherwise.
            return !(blockTableRecord.IsNull);
        }

		/// <summary>
		/// Imports a block from a dwg file. Uses caching: If a block is requested for an already imported dwg,
		/// the previously imported block is returned. 
		/// </summary>
		/// <param name="dwg">The input file.</param>
		/// <param name="blockName">The name of the block.</param>
		public static ObjectId<BlockTableRecord> ImportBlockFromDwg
			(
				this Document doc,
				FileInfo dwg,
				string blockName
			)
		{
			// An existing definition is returned unchanged and the file is not read.
			if (doc.Database.HasBlock(blockName, out ObjectId<BlockTableRecord> blockTableRecord))
			{
				return blockTableRecord;
			}

			// A missing file yields a null id rather than an exception.
			if (!dwg.Exists) return ObjectId<BlockTableRecord>.Null;

			return (ObjectId<BlockTableRecord>)doc.Database.Wrap<ObjectId>
			(
				tmrTrans =>
				{
					ObjectId id;
					using (doc.LockDocument())
					{
						id = doc.Database.BlockTableId;
						using (var block = id.GetObject(OpenMode.ForWrite) as BlockTable)
						{
							// Side database with no default drawing and no document, used only to
							// read the source file.
							using (var dwgDb = new Autodesk.AutoCAD.DatabaseServices.Database(false, true))
							{
								dwgDb.ReadDwgFile(dwg.FullName, FileOpenMode.OpenForReadAndReadShare, true, string.Empty);

								id = dwgDb.Wrap
									(
										blkTrans =>
										{
											// If the source drawing has no block of that name,
											// nothing is cloned and a null id is returned.
											if (dwgDb.HasBlock(blockName, out ObjectId<BlockTableRecord> blockId))
											{
												var lstId = new ObjectIdCollection(new[] { blockId.OId });
												// Clones the definition, with the objects it depends
												// on, into the current block table and replaces a
												// record of the same name; the new id is then read
												// back by name from the target table.
												dwgDb.WblockCloneObjects
													(
													lstId,
													block.ObjectId,
													new IdMapping(),
													DuplicateRecordCloning.Replace,
													false
													);
												return block[blockName];
											}
											else
											{
												return ObjectId.Null;
											}
										}
									);
							}
						}
					}
					return id;
				}
			);
		}
		public static ObjectId ImportDwgAsBlock(this Document doc, FileInfo import)
		{
			// The block name is the file name without its extension, e.g. Valve.dwg becomes Valve.
			var blockName = Path.GetFileNameWithoutExtension(import.Name);
			if (doc.Database.HasBlock(blockName, out ObjectId<BlockTableRecord> blockTableRecord))
			{
				return (ObjectId)blockTableRecord;
			}

			// The extension check ignores case. An existing block is returned before this check,
			// even when the file is missing.
			if (!import.Exists || import.Extension.ToLower() != ".dwg")
			{
				throw new ArgumentException("Ungültigen Zeichnungspfad übergeben", nameof(import));
			}

			return doc.Database.Wrap
			(
				trans =>
				{
					using (Autodesk.AutoCAD.DatabaseServices.Database dwgDb = new Autodesk.AutoCAD.DatabaseServices.Database(false, true))
					{
						dwgDb.ReadDwgFile(import.FullName, FileOpenMode.OpenForReadAndAllShare, false, "");
						using (doc.LockDocument())
						{
							// Builds a new definition named blockName from the whole side drawing;
							// true keeps the side database intact.
							return doc.Database.Insert(blockName, dwgDb, true);
						}
					}
				}
			);
		}

		/// <summary>
		/// Inserts a new <see cref="Autodesk.AutoCAD.DatabaseServices.BlockReference"/> with attributes into the drawing.
		/// </summary>
		/// <param name="doc">The document that contains the blockdefinition.</param>
		/// <param name="blockName">The name of the blockdefinition.</param>
		/// <param name="position">The position to insert the block.</param>
		/// <param name="attributes">The attributes to show.</param>
		/// <returns>an ObjectId with generic block reference type.</returns>
		public static ObjectId<BlockReference> TryInsertBlockReference
			(
				this Document doc,
				string blockName,
				Point3d position,
				IDictionary<string, string> attributes,
				string layerToInsertOn = null
			)
		{
			return doc.Database.Wrap
			(
				ta =>
				{
					var id = doc.Database.BlockTableId;
					var block = id.GetObject(OpenMode.ForRead) as BlockTable;
					if (block.Has(blockName))
					{
						var blockDefId = block[blockName];
						var blockReference = new BlockReference(position, blockDefId);
						// A blank or whitespace layer name leaves the reference on its default
						// layer; otherwise the layer is created and assigned.
						if (!string.IsNullOrWhiteSpace(layerToInsertOn))
						{
							doc.Database.CreateLayer(layerToInsertOn);
							blockReference.Layer = layerToInsertOn;
						}
						using (doc.LockDocument())
						{
							id = SymbolUtilityServices.GetBlockModelSpaceId(doc.Database);
							var modSpace = id.GetObject(OpenMode.ForWrite) as BlockTableRecord;
							// The reference is appended to model space and registered with the
							// transaction before any attributes are appended to it.
							var brId = modSpace.AppendEntity(blockReference);
							ta.AddNewlyCreatedDBObject(blockReference, true);
							var blockDef = blockDefId.GetObject(OpenMode.ForRead) as BlockTableRecord;
							// Each attribute definition yields one attribute reference; other
							// entities in the definition are skipped.
							foreach (var attribId in blockDef)
							{
								if (attribId.GetObject(OpenMode.ForRead) is AttributeDefinition attrDefinition)
								{
									var attribute = new AttributeReference();
									attribute.SetPropertiesFrom(attrDefinition);//Set the properties according to the AttributeDefinition
									// Positions the attribute by the reference's block transform,
									// so it follows the given insertion point.
									attribute.SetAttributeFromBlock(attrDefinition, blockReference.BlockTransform);
									// Tags with no entry in the dictionary keep the definition's
									// default text.
									if (attributes.ContainsKey(attribute.Tag))
									{
										attribute.TextString = attributes[attribute.Tag];
									}
									blockReference.AttributeCollection.AppendAttribute(attribute);
									ta.AddNewlyCreatedDBObject(attribute, true);
								}
							}
							return new ObjectId<BlockReference>(brId);
						}
					}
					else
					{
						return ObjectId<BlockReference>.Null;
					}
				}
			);
		}
	}
}
