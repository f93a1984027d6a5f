/*
 * Provides AutoCAD database utilities for the plugin: finding an existing parcel label, listing
 * layers, erasing block references, opening the help PDF, deriving an output path from the
 * drawing, and deleting or reimporting the DE_GEW_ blocks. GetAllCivilLayers, DeleteGEWBlocks and
 * RefreshGEWBlocks open and commit their own transaction. HasLabel and EraseBlock work inside a
 * transaction the caller supplies and must commit. A block counts as a GEW block when either its
 * block name or its NAME attribute text starts with DE_GEW_. RefreshGEWBlocks repeats the delete
 * pass, then copies block definitions from the dwg files under resources/blocks in the parent of
 * the assembly's folder.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AutoCAD.Extensions.DatabaseServices;
using Grunderwerb.Datatypes;
using Grunderwerb.Enums;
using Grunderwerb.Geospatial.Data;
using Grunderwerb.Reports;
using SharedCode.AutoCAD.RuleChecker;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace OkstraGrunderwerb
{
    /// <summary>
    /// Contains methods helping with common tasks done in the plugin
    /// </summary>
    internal static partial class Helpers
    {

        /// <summary>
        /// Checks if the parcel has a label already.
        /// If so it outputs the ObjectId of it.
        /// </summary>
        /// <param name="parcel"></param>
        /// <param name="labelID"></param>
        /// <param name="ta"></param>
        /// <returns></returns>
        public static bool HasLabel(this Parcel parcel, out ObjectId labelID, Transaction ta)
        {
            // Every block reference in the working database is a candidate, so the scan grows with
            // drawing size and stops at the first match in enumeration order.
            var firstLabel = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.GetAllObjectIdsOfType<BlockReference>();
            foreach (var label in firstLabel)
            {
                var labelObject = label.GetObject(OpenMode.ForRead);
                // Only attributes are compared, so a block without attributes can never match.
                var attCol = labelObject.AttributeCollection;
                foreach (ObjectId item in attCol)
                {
                    // Attributes are opened through the caller's transaction, so ta must still be
                    // active when this method runs.
                    var result = (AttributeReference)ta.GetObject(item, OpenMode.ForRead);
                    // Both the tag and the parcel identifier are compared exactly and
                    // case-sensitively; a FID text that differs in any character is not found.
                    if (result.Tag == "AX_FLURSTUECK_FID")
                    {
                        if (result.TextString == parcel.FLURSTUECKSKENNZEICHEN)
                        {
                            labelID = label;
                            return true;
                        }
                    }
                }
            }
            // With no match, the out value is the default null ObjectId, which callers can test
            // with IsNull.
            labelID = new ObjectId();
            return false;

        }

        public static List<string> GetAllCivilLayers()
        {
            var doc = HostApplicationServices.WorkingDatabase;
            var LayersStrings = new List<string>();
            // The transaction is committed even though nothing changes; the names are copied into
            // a plain list so they stay usable after it ends.
            using (var ta = doc.TransactionManager.StartTransaction())
            {
                var all = doc.GetAllLayers();
                foreach (var layers in all)
                {
                    LayersStrings.Add(layers.Name);
                }
                ta.Commit();
            }
            return LayersStrings;
        }

        public static void EraseBlock(Transaction ta, ObjectId BlockId)
        {
            // The cast throws if the id refers to anything other than a block reference. The erase
            // becomes permanent only when the caller commits ta.
            BlockReference block = (BlockReference)ta.GetObject(BlockId, OpenMode.ForWrite);
            block.Erase();
        }

        /// <summary>
        /// Opens the PDF help file located in the "Help" folder of the installation.
        /// </summary>
        public static void OpenHelpFile()
        {
            // Goes to the parent of the assembly's folder and expects exactly one Help subfolder
            // holding exactly one OkstraGrunderwerb_de.pdf; Single throws if either is missing or
            // duplicated.
            var helpFile = new FileInfo(typeof(AreaLabels).Assembly.Location).Directory.Parent.GetDirectories("Help").Single().GetFiles("OkstraGrunderwerb_de.pdf").Single();
            // Shell execution hands the PDF to whatever viewer Windows associates with it.
            Process.Start(new ProcessStartInfo(helpFile.FullName) { UseShellExecute = true });
        }

        /// <summary>
        /// Builds a file path next to the active drawing, with the given text
        /// appended to the drawing's file name.
        /// </summary>
        /// <param name="input">The text appended to the file name.</param>
        /// <returns>The combined file path.</returns>
        public static string GetFilePath(string input)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            var hostServices = HostApplicationServices.Current;
            var path = "";
            try
            {
                // FindFile turns the document name into a full path; if it throws, the bare name
                // is placed in the user's Documents folder instead.
                path = hostServices.FindFile(doc.Name, doc.Database, FindFileHint.Default);
            }
            catch
            {
                path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) + "\\" + doc.Name;
            }
            // Example: path C:\Plans\Site.dwg with input "_list" gives file name Site_list,
            // directory C:\Plans and extension .dwg, so the result is C:\Plans\Site_list.dwg; the
            // drawing's extension is kept, not taken from input.
            var fileName = Path.GetFileNameWithoutExtension(path) + input;
            var directory = Path.GetDirectoryName(path);
            var extension = Path.GetExtension(path);
            return Path.Combine(directory, fileName + extension);
        }

        /// <summary>
        /// Deletes all blocks whose name or "NAME" attribute starts with "DE_GEW_".
        /// </summary>
        public static void DeleteGEWBlocks()
        {
            var doc = HostApplicationServices.WorkingDatabase;
            using (var ta = doc.TransactionManager.StartTransaction())
            {
                var curr = doc.GetAllObjectIdsOfType<BlockReference>();
                foreach (var block in curr)
                {
                    // Each block reference is opened for write up front, even one that stays
                    // unchanged, because either test below may lead to erasing it.
                    var obj = ta.GetObject(block.OId, OpenMode.ForWrite) as BlockReference;
                    // The block name is tested first; the attribute scan only runs for blocks
                    // whose name does not match.
                    if (obj.Name.StartsWith("DE_GEW_"))
                    {
                        obj.Erase();

                    }
                    else
                    {
                        var attCol = obj.AttributeCollection;
                        foreach (ObjectId objectItem in attCol)
                        {
                            var result = (AttributeReference)ta.GetObject(objectItem, OpenMode.ForRead);
                            // Only an attribute tagged exactly NAME counts; other attribute values
                            // are ignored even if they start with DE_GEW_.
                            if (result.Tag == "NAME")
                            {
                                if (result.TextString.StartsWith("DE_GEW_"))
                                {
                                    // Scanning stops once the block is erased, so it is erased
                                    // only once.
                                    obj.Erase();
                                    break;
                                }
                            }
                        }
                    }
                }
                // Nothing is erased in the drawing until this commit; an exception before it
                // leaves every block in place.
                ta.Commit();
            }
        }

        /// <summary>
        /// Deletes the old blocks before importing new ones.
        /// </summary>
        public static void RefreshGEWBlocks()
        {
            var openDocs = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
            // dwg[0] requires at least one matching resources/blocks directory under the parent of
            // the assembly's folder.
            var dwg = new FileInfo(typeof(AreaLabels).Assembly.Location).Directory.Parent.GetDirectories("resources/blocks");
            // Each .dwg file found is imported below; with no files, only the erase pass has an
            // effect.
            var dwgFiles = dwg[0].GetFiles("*.dwg");
            var doc = openDocs.MdiActiveDocument;

            using (var ta = doc.TransactionManager.StartTransaction())
            {
                // This erase pass follows the same rules as DeleteGEWBlocks but runs on the active
                // document's database instead of the working database.
                var curr = doc.Database.GetAllObjectIdsOfType<BlockReference>();
                foreach (var block in curr)
                {
                    var obj = ta.GetObject(block.OId, OpenMode.ForWrite) as BlockReference;
                    if (obj.Name.StartsWith("DE_GEW_"))
                    {
                        obj.Erase();
                    }
                    else
                    {
                        var attCol = obj.AttributeCollection;
                        foreach (ObjectId objectItem in attCol)
                        {
                            var result = (AttributeReference)ta.GetObject(objectItem, OpenMode.ForRead);
                            if (result.Tag == "NAME")
                            {
                                if (result.TextString.StartsWith("DE_GEW_"))
                                {
                                    obj.Erase();
                                    break;
                                }
                            }
                        }
                    }
                }
                // Each file must supply a block definition named like the file without its
                // extension, e.g. X.dwg must contain a block named X.
                foreach (var dwgFile in dwgFiles)
                {
                    // get the block name
                    var blockName = Path.GetFileNameWithoutExtension(dwgFile.Name);

                    // The document stays locked while its block table is open for write and
                    // definitions are cloned into it.
                    using (doc.LockDocument())
                    {
                        using (var currentBlockTable = doc.Database.BlockTableId.GetObject(OpenMode.ForWrite) as BlockTable)
                        {
                            // open the dwg as a database
                            using (var blockDB = new Autodesk.AutoCAD.DatabaseServices.Database(false, true))
                            {
                                // read it from it's file.
                                blockDB.ReadDwgFile(dwgFile.FullName, FileOpenMode.OpenForReadAndReadShare, true, string.Empty);

                                using (var transaction = blockDB.TransactionManager.StartTransaction())
                                {
                                    var blockTable = transaction.GetObject(blockDB.BlockTableId,
                                      OpenMode.ForRead) as BlockTable;

                                    // Only the definition named like the file is cloned. With
                                    // DuplicateRecordCloning.Replace, a definition of that name
                                    // already in the drawing is overwritten by the imported one.
                                    var objectIdCollection = new ObjectIdCollection(
                                      new[] { blockTable[blockName] });

                                    // add the block to the document we're copying it to
                                    blockDB.WblockCloneObjects(objectIdCollection,
                                      doc.Database.BlockTableId,
                                      new IdMapping(),
                                      DuplicateRecordCloning.Replace, false);

                                    transaction.Commit();
                                }
                                openDocs.MdiActiveDocument = doc;
                            }
                        }
                    }
                }

                // This commit is what makes the erasures from the first pass permanent; disposing
                // without it would undo them.
                ta.Commit();
            }
        }
    }
}
