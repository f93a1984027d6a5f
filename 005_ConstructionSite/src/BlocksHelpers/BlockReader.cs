/*
 * Lists the block definitions in a resource drawing shipped beside the add-in, with preview
 * bitmaps, and copies single definitions into the active drawing on demand.
 * ReadAllBlocksInResource opens the drawing as a side database and renders a thumbnail per named
 * block. AddOrReadTemp caches those thumbnails as .bmp files and later rebuilds the list from that
 * cache. ImportBlockFromDwg clones one definition into the current database, and
 * SelectConstructionSite prompts until a qualifying block reference is picked or the user stops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using AcadApp = Autodesk.AutoCAD.ApplicationServices;
using Image = System.Drawing.Image;

namespace ConstructionSite.BlocksHelpers
{
    public class BlockReader
    {
        #region Fields

        /// <summary>
        /// Base name of the resource .dwg, also used as the name of its thumbnail cache folder
        /// under Images.
        /// </summary>
        private const string ResourceFileName = "DE_6_VKZ_Verkehrseinrichtungen_2026_Baustelleneinrichtungen";

        /// <summary>
        /// Returns one entry per named block definition, sorted by name. Any exception while
        /// reading is swallowed, so the caller gets whatever was collected before it, possibly an
        /// empty list.
        /// </summary>
        public static List<BlockEntity> ReadAllBlocksInResource()
        {
            List<BlockEntity> blocks = new List<BlockEntity>();

            // The drawing is looked up in a Resource folder inside the parent of the assembly's
            // directory. Single throws if the folder or file is missing or duplicated, and this
            // happens outside the try.
            FileInfo file = new FileInfo(typeof(ConstructionSiteAddin).Assembly.Location).Directory.Parent.GetDirectories("Resource").Single().GetFiles($"{ResourceFileName}.dwg").Single();
            using (Database resDb = new Database(false, true))
            {
                try
                {
                    resDb.ReadDwgFile(file.FullName, FileOpenMode.OpenForReadAndAllShare, true, string.Empty);
                    using (Transaction tr = resDb.TransactionManager.StartTransaction())
                    {
                        ObjectId id = resDb.BlockTableId;
                        BlockTable blkTab = id.GetObject(OpenMode.ForRead) as BlockTable;
                        Document doc = AcadApp.Core.Application.DocumentManager.GetDocument(resDb);

                        foreach (var blkRecId in blkTab)
                        {
                            BlockTableRecord blkRec = (BlockTableRecord)tr.GetObject(blkRecId, OpenMode.ForRead);

                            // Names beginning with an asterisk are anonymous or layout blocks such
                            // as *Model_Space, so they are not listed.
                            if (blkRec.Name.StartsWith("*")) continue;
                            var image = Autodesk.AutoCAD.Windows.Data.CMLContentSearchPreviews.GetBlockTRThumbnail(blkRec);
                            blocks.Add(new BlockEntity() { BlockIcon = image, Name = blkRec.Name });
                        }

                        tr.Commit();
                    }
                }

                catch (Exception ex)
                {
                }
            }

            return blocks.OrderBy(s => s.Name).ToList();
        }

        /// <summary>
        /// Prefers Resource/Images/&lt;ResourceFileName&gt; as the cache folder and falls back to
        /// the same subpath under the temp folder when the probe write fails. CheckCanWrite creates
        /// the folder while probing, so a first run normally finds it existing but empty.
        /// ReadFromTemp then falls back to AddToTemp.
        /// </summary>
        public static List<BlockEntity> AddOrReadTemp()
        {
            var directoryPath = new FileInfo(typeof(Helpers.CivilHelper).Assembly.Location).Directory.Parent.GetDirectories("Resource").Single().FullName;
            var imageFolderPath = Path.Combine(directoryPath, Path.Combine("Images", ResourceFileName));
            if (!CheckCanWrite(imageFolderPath))
            {
                imageFolderPath = Path.Combine(Path.GetTempPath(), Path.Combine("Images", ResourceFileName));
            }
            if (!Directory.Exists(imageFolderPath))
            {
                Directory.CreateDirectory(imageFolderPath);
                return AddToTemp(imageFolderPath);
            }
            else
                return ReadFromTemp(imageFolderPath);
        }

        private static List<BlockEntity> AddToTemp(string FileName)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            var bts = ReadAllBlocksInResource();

            foreach (BlockEntity item in bts)
            {
                // Each thumbnail is stored as <block name>.bmp, so a later ReadFromTemp finds one
                // file per block.
                var innerPath = Path.Combine(FileName, item.Name + ".bmp");
                ImageSourceToGDI(item.BlockIcon as BitmapSource).Save(innerPath);
            }
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            return bts;
        }

        private static List<BlockEntity> ReadFromTemp(string FileName)
        {
            var bts = new List<BlockEntity>();
            var files = Directory.EnumerateFiles(FileName, "*.*", SearchOption.AllDirectories).Where(s => s.EndsWith(".bmp"));
            foreach (var file in files)
            {
                bts.Add(new BlockEntity(new FileInfo(file)));
            }
            // An empty cache folder is refilled from the resource drawing instead of returning
            // nothing.
            if (bts.Count == 0)
            {
                bts = AddToTemp(FileName);
            }

            return bts.OrderBy(s => s.Name).ToList();
        }

        /// <summary>
        /// Encodes the WPF bitmap as BMP into memory and decodes it with GDI+. The stream is left
        /// open because an Image created from a stream needs that stream for its whole lifetime.
        /// </summary>
        private static Image ImageSourceToGDI(BitmapSource src)
        {
            MemoryStream ms = new MemoryStream();
            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(src));
            encoder.Save(ms);
            ms.Flush();
            Image image = Image.FromStream(ms);
            return image;
        }

        /// <summary>
        /// Copies the named definition from the resource drawing into the active drawing's block
        /// table. It does nothing if a definition with that name already exists, so repeated calls
        /// per placed sign cost only a lookup.
        /// </summary>
        public static void ImportBlockFromDwg(string blockName)
        {
            var dwg = new FileInfo(typeof(ConstructionSiteAddin).Assembly.Location).Directory.Parent.GetDirectories("Resource").Single().GetFiles($"{ResourceFileName}.dwg").Single();

            var doc = AcadApp.Core.Application.DocumentManager.MdiActiveDocument;
            Database currentDb = doc.Database;

            using (doc.LockDocument())
            {
                if (currentDb.BlockTableId.GetObject(OpenMode.ForRead) is BlockTable bt)
                {
                    if (!bt.Has(blockName))
                    {
                        using (Database sourceDb = new Database(false, false))
                        {
                            sourceDb.ReadDwgFile(dwg.FullName, FileOpenMode.OpenForReadAndAllShare, true, string.Empty);
                            using (Transaction tr = sourceDb.TransactionManager.StartTransaction())
                            {
                                var btSourceDb = tr.GetObject(sourceDb.BlockTableId, OpenMode.ForRead) as BlockTable;

                                // If the resource drawing has no block of this name, the indexer
                                // throws and nothing is cloned.
                                ObjectIdCollection coll = new ObjectIdCollection() { btSourceDb[blockName] };
                                IdMapping map = new IdMapping();
                                // Cloning the definition id with the current block table as owner
                                // adds the definition together with whatever it references.
                                sourceDb.WblockCloneObjects(coll, currentDb.BlockTableId, map, DuplicateRecordCloning.Replace, false);

                                tr.Commit();
                            }
                            AcadApp.Core.Application.DocumentManager.MdiActiveDocument = doc;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the picked reference only when the pick succeeded and IsConstructionSite
        /// confirms it; otherwise it returns a null ObjectId. An empty click gives Error and
        /// re-prompts. Picking an ordinary block gives OK with isFound false, which returns null,
        /// and Esc gives Cancel, which also returns null.
        /// </summary>
        public static ObjectId SelectConstructionSite()
        {
            ObjectId foundID = new ObjectId();
            var ed = AcadApp.Core.Application.DocumentManager.MdiActiveDocument.Editor;
            PromptEntityOptions opt = new PromptEntityOptions("Select Construction Site");
            opt.SetRejectMessage("\n Selected object is not a Construction Site");
            // Only BlockReference objects match exactly; other entities get the reject message and
            // are re-asked by the editor itself.
            opt.AddAllowedClass(typeof(BlockReference), true);
            PromptEntityResult entity;
            bool isFound = false;
            do
            {
                entity = ed.GetEntity(opt);
                opt.Message = "\n Select Construction Site";
                if (!entity.ObjectId.IsNull)
                {
                    if (ExtendedData.ExtensionDataHelper.IsConstructionSite(entity.ObjectId))
                    {
                        isFound = true;
                    }
                }
            } while (entity.Status == PromptStatus.Error && !isFound);

            if (entity.Status == PromptStatus.OK && isFound) foundID = entity.ObjectId;

            return foundID;
        }

        /// <summary>
        /// Probes writability by creating and deleting first a directory and then a text file
        /// inside dirPath, and any exception yields false. CreateDirectory also creates dirPath
        /// itself if it is missing, and that folder is left in place.
        /// </summary>
        private static bool CheckCanWrite(string dirPath)
        {
            try
            {
                const string directorySegment = "__TESTDIR__";
                const string fileSegment = "__TESTFILE__.txt";

                // Check if Directory can be created, and if so, clean it up
                Directory.CreateDirectory(string.Join("/", dirPath, directorySegment));
                Directory.Delete(string.Join("/", dirPath, directorySegment));

                // Check if a file can be created, and if so, clean it up
                try
                {
                    StreamWriter wrtr = new StreamWriter(string.Join("/", dirPath, fileSegment), false);
                    wrtr.WriteLine(fileSegment);
                    wrtr.Close();
                    File.Delete(string.Join("/", dirPath, fileSegment));
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        #endregion Methods
    }
}
