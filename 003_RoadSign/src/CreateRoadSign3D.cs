/*
 * Builds the 3D model of the signs as copies of the 2D block references, which are found by their
 * TYP attribute. The constructor shows the dialog, stores its choices in the settings and runs
 * Execute. Execute either erases the existing 3D copies, or erases and rebuilds them raised to
 * their heights. It may also write them into a new drawing, removing them from this one when only
 * the file is wanted.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using RoadSign.Properties;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace RoadSign
{
    /// <summary>
    /// The 3D model of the placed signs: every 2D sign (TYP 2D-EINZEL) and fastening
    /// (2D-BEFESTIGUNG) again, raised to its terrain height (plus the fastening height for signs),
    /// on the 3D layer and with TYP 3D-…; optionally written to a drawing of its own (WBLOCK).
    /// </summary>
    public class CreateRoadSign3D
    {
        /// <summary>
        /// The prefix replaces the first three characters of a TYP value, so "2D-EINZEL" becomes
        /// "3D-EINZEL".
        /// </summary>
        private const string Prefix3D = "3D-";

        public CreateRoadSign3D()
        {
            Create3D_Data data = new Create3D_Data();
            Application.ShowModalWindow(new Create3D(this, data));
            // The settings are written after the modal window has closed and before Execute runs.
            Settings.Default.Layer3D = data.Layer3D;
            Settings.Default.LayerBlech = data.LayerBlech;
            Settings.Default.LayerGehaeuse = data.LayerGehaeuse;
            Settings.Default.CreateWBlock3D = data.CreateWBlock3D;
            Execute(data);
        }

        /// <summary>What the dialog hands on: delete the 3D model, or build it (and write it out).</summary>
        public static void Execute(Create3D_Data data)
        {
            RoadSignFile file = new RoadSignFile(false, false);
            if (data.Delete3D)
            {
                DeleteBlockList(Find(file, typ => typ.StartsWith(Prefix3D)));
                return;
            }
            // With neither option chosen, nothing changes and an existing 3D model stays.
            if (!data.CreateModel3D && !data.CreateWBlock3D)
            {
                return;
            }
            // Old 3D copies are erased first, so a rebuild does not leave a second set.
            DeleteBlockList(Find(file, typ => typ.StartsWith(Prefix3D)));
            List<ObjectId> ids = CreateConstructionList(file, data.Layer3D);
            // With an empty file name, nothing is written and the copies stay in the drawing even
            // when CreateModel3D is false.
            if (data.CreateWBlock3D && data.WBlockFile.Length > 0)
            {
                Database db = HostApplicationServices.WorkingDatabase;
                using Database target = new Database(true, true);
                db.WblockCloneObjects(new ObjectIdCollection(ids.ToArray()), SymbolUtilityServices.GetBlockModelSpaceId(target), new IdMapping(), DuplicateRecordCloning.Replace, false);
                target.SaveAs(data.WBlockFile, DwgVersion.Current);
                if (!data.CreateModel3D)
                {
                    DeleteBlockList(ids);
                }
            }
        }

        public static List<ObjectId> CreateConstructionList(RoadSignFile file)
        {
            return CreateConstructionList(file, Settings.Default.Layer3D);
        }

        private static List<ObjectId> CreateConstructionList(RoadSignFile file, string layer)
        {
            List<ObjectId> result = new List<ObjectId>();
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // The document is locked because model space is changed.
            using (doc.LockDocument())
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                BlockTableRecord space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(doc.Database), OpenMode.ForWrite);
                foreach (ObjectId id in Find(file, typ => typ == "2D-EINZEL" || typ == "2D-BEFESTIGUNG"))
                {
                    BlockReference source = (BlockReference)tr.GetObject(id, OpenMode.ForRead);
                    Dictionary<string, string> values = Attributes(tr, source);
                    // Example: a terrain height of 12.5 and a fastening height of 2.2 put a sign
                    // at z 14.7 and its fastening at 12.5; a missing value counts as 0.
                    double z = Number(values, file.Attribut_HoeheGelaende);
                    if (values[file.Attribut_TYP] == "2D-EINZEL")
                    {
                        z += Number(values, file.Attribut_Befestigunghoehe);
                    }
                    // The copy keeps the X, Y, block definition, rotation and scale of its 2D
                    // source; only z differs.
                    BlockReference copy = new BlockReference(new Point3d(source.Position.X, source.Position.Y, z), source.BlockTableRecord);
                    copy.Rotation = source.Rotation;
                    copy.ScaleFactors = source.ScaleFactors;
                    copy.SetDatabaseDefaults();
                    // A null or empty layer keeps the layer that SetDatabaseDefaults gave the
                    // copy.
                    if (layer?.Length > 0)
                    {
                        copy.Layer = layer;
                    }
                    space.AppendEntity(copy);
                    tr.AddNewlyCreatedDBObject(copy, true);
                    // All attributes are rebuilt as invisible ones at the copy's insertion point
                    // with the current text style; only TYP changes.
                    foreach (KeyValuePair<string, string> pair in values)
                    {
                        string value = pair.Key == file.Attribut_TYP ? Prefix3D + pair.Value.Substring(3) : pair.Value;
                        AttributeReference att = new AttributeReference(copy.Position, value, pair.Key, doc.Database.Textstyle) { Invisible = true };
                        copy.AttributeCollection.AppendAttribute(att);
                        tr.AddNewlyCreatedDBObject(att, true);
                    }
                    result.Add(copy.ObjectId);
                }
                tr.Commit();
            }
            return result;
        }

        public static void DeleteBlockList(List<ObjectId> ids)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                // Ids erased earlier are skipped, so they are not opened and erased a second time.
                foreach (ObjectId id in ids.Where(i => !i.IsErased))
                {
                    tr.GetObject(id, OpenMode.ForWrite).Erase();
                }
                tr.Commit();
            }
        }

        /// <summary>Model-space block references whose TYP attribute matches.</summary>
        private static List<ObjectId> Find(RoadSignFile file, System.Func<string, bool> typ)
        {
            List<ObjectId> ids = new List<ObjectId>();
            Database db = HostApplicationServices.WorkingDatabase;
            using Transaction tr = db.TransactionManager.StartTransaction();
            BlockTableRecord space = (BlockTableRecord)tr.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(db), OpenMode.ForRead);
            foreach (ObjectId id in space)
            {
                // Entities that are not block references, and references without TYP, are left
                // out.
                if (tr.GetObject(id, OpenMode.ForRead) is BlockReference br
                    && Attributes(tr, br).TryGetValue(file.Attribut_TYP, out string value) && typ(value))
                {
                    ids.Add(id);
                }
            }
            return ids;
        }

        private static Dictionary<string, string> Attributes(Transaction tr, BlockReference br)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (ObjectId id in br.AttributeCollection)
            {
                AttributeReference att = (AttributeReference)tr.GetObject(id, OpenMode.ForRead);
                // With duplicate tags, the last attribute's text wins.
                values[att.Tag] = att.TextString;
            }
            return values;
        }

        private static double Number(Dictionary<string, string> values, string tag)
        {
            // A missing tag counts as 0.
            return values.TryGetValue(tag, out string text) ? text.ToDouble() : 0;
        }
    }
}
