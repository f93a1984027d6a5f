/*
 * Runs the ALLATTRIBUTEMOVE command, which moves a group of related attributes of one block
 * reference by a distance the user drags. After a point is picked with snap mode off, the search
 * covers references of every block definition whose name contains "Structure_". It takes the
 * attribute whose tag contains "Property_&&S_" and lies nearest the point, and that attribute's
 * reference becomes the target. Attributes of that reference whose tags start with the main tag's
 * part before "_&&N_" form the group, which DynamicMoveAttribut previews while the target is
 * picked. The offset between the two points is added to each grouped attribute in a nested
 * transaction that the command's outer transaction commits.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using System.Collections.Generic;
using System.Linq;


namespace TELNERIO.StructureSketch
{
    public class MoveStructureText
    {
        /// <summary>
        /// Attributregruppe abrufen
        /// </summary>
        private List<AttributeReference> GetAllAttributesNearPoint(Point3d point, ref AttributeReference mainAttribute, out ObjectId blockRefId)
        {
            // The result is an empty list, never null, whenever nothing matches, so callers can
            // test Count alone.
            List<AttributeReference> resultAttributes = new List<AttributeReference>();
            blockRefId = ObjectId.Null;
            string blockNameFilter = "Structure_";
            string tagPrefix = "Property_&&S_";
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            using (doc.LockDocument())
            {
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Step 1: Find closest matching AttributeReference
                    mainAttribute = FindNearestAttribute(point, blockNameFilter, tagPrefix, tr, out blockRefId);
                    // Returning here disposes the transaction uncommitted, which loses nothing
                    // because only reads were made.
                    if (mainAttribute == null || blockRefId == ObjectId.Null)
                        return resultAttributes;
                    // Step 2: Find all others with same block name and similar tag prefix
                    resultAttributes = FindAllMatchingAttributes(
                        mainAttribute, blockRefId, tr);
                    tr.Commit();
                }
            }
            return resultAttributes;
        }
        /// <summary>
        /// Nähesten Attributregruppe finden
        /// </summary>
        private AttributeReference FindNearestAttribute(Point3d point, string blockNameFilter, string tagPrefix, Transaction tr, out ObjectId closestBlockId)
        {
            AttributeReference closest = null;
            closestBlockId = ObjectId.Null;
            // Starting at double.MaxValue lets the first qualifying attribute always win. On equal
            // distances the one found earlier is kept, because the test is strict.
            double minDistance = double.MaxValue;
            BlockTable bt = (BlockTable)tr.GetObject(HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead);
            foreach (ObjectId btrId in bt)
            {
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(btrId, OpenMode.ForRead);
                // Contains matches the filter anywhere in the definition name, not only at its
                // start.
                if (!btr.Name.Contains(blockNameFilter)) continue;
                foreach (ObjectId blockRefId in btr.GetBlockReferenceIds(true, false))
                {
                    BlockReference br = (BlockReference)tr.GetObject(blockRefId, OpenMode.ForRead);
                    foreach (ObjectId attrRefId in br.AttributeCollection)
                    {
                        AttributeReference attr = (AttributeReference)tr.GetObject(attrRefId, OpenMode.ForRead);
                        if (!attr.Tag.Contains(tagPrefix)) continue;
                        // Distances are taken by MathFunctions.Distance2D between each attribute's
                        // position and the picked point.
                        double dist = MathFunctions.Distance2D(attr.Position, point);
                        if (dist < minDistance)
                        {
                            minDistance = dist;
                            closest = attr;
                            closestBlockId = br.ObjectId;
                        }
                    }
                }
            }
            return closest;
        }
        /// <summary>
        /// Liste aller Attributen die verschoben werden müssen.
        /// </summary>
        private List<AttributeReference> FindAllMatchingAttributes(AttributeReference mainAttribute, ObjectId blockRefId, Transaction tr)
        {
            List<AttributeReference> matchingAttributes = new List<AttributeReference>();
            if (mainAttribute == null || blockRefId == ObjectId.Null)
                return matchingAttributes;
            string mainTag = mainAttribute.Tag;
            // Example: tag "Property_&&S_7_&&N_2" gives index 14 and prefix "Property_&&S_7".
            // Every attribute of that reference whose tag begins with this prefix joins the group,
            // the main one included. A tag without "_&&N_" yields no group.
            int underscoreIndex = mainTag.IndexOf("_&&N_");
            if (underscoreIndex < 0)
                return matchingAttributes;
            // Extract prefix up to and including the block ID (before the uniqueness)
            string prefix = mainTag.Substring(0, underscoreIndex);
            // Open block reference and collect all attributes with similar tags
            BlockReference blockRef = (BlockReference)tr.GetObject(blockRefId, OpenMode.ForRead);
            foreach (ObjectId attrId in blockRef.AttributeCollection)
            {
                AttributeReference candidate = (AttributeReference)tr.GetObject(attrId, OpenMode.ForRead);
                if (!candidate.Tag.StartsWith(prefix))
                    continue;
                matchingAttributes.Add(candidate);
            }
            return matchingAttributes;
        }
        /// <summary>
        /// Startmethode
        /// </summary>
        [CommandMethod("ALLATTRIBUTEMOVE")]
        public void AllAttributeMove()
        {
            using (Transaction ta = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                // Benutzer aufforden, ein Objekt auszuwählen.
                PromptPointResult resselPoint = null;
                try
                {
                    // The previous SNAPMODE value is kept so it can be restored once the pick
                    // returns.
                    object reset = Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("SNAPMODE");
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", 0);
                    string message = "\n" + Properties.Resources.HaltungsangabenPicken;
                    resselPoint = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.GetPoint(message);
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("SNAPMODE", reset);
                }
                catch { }
                // A failed or cancelled pick leaves resselPoint null or not OK, and the outer
                // transaction is then disposed without a commit.
                if (resselPoint != null && resselPoint.Status == PromptStatus.OK)
                {
                    Point3d picked = resselPoint.Value;
                    AttributeReference closestAttr = null;
                    ObjectId blockRefId;
                    var group = GetAllAttributesNearPoint(picked, ref closestAttr, out blockRefId);
                    // An empty group ends the command before any preview is drawn.
                    if (group == null || group.Count == 0)
                    {
                        return;
                    }
                    DynamicMoveAttribut dynamic_movetext = new DynamicMoveAttribut(picked, group);
                    // A cancelled drag returns false, so nothing is moved and the outer
                    // transaction is not committed.
                    if (!dynamic_movetext.DoMove())
                    {
                        return;
                    }
                    // Example: picked (10,10) and accepted (13,7) give offset (3,-3,0); any Z
                    // difference is dropped.
                    Vector3d offset = new Vector3d(dynamic_movetext.CurrentPoint.X - picked.X, dynamic_movetext.CurrentPoint.Y - picked.Y, 0);
                    MoveAllAttributes(group, blockRefId, offset);
                    // The move runs in transactions nested in this one, which keeps them only when it commits.
                    ta.Commit();
                }
            }
        }
        /// <summary>
        /// Move ALLE Attributen.
        /// </summary>
        private void MoveAllAttributes(List<AttributeReference> attributeList, ObjectId blockRefId, Vector3d offset)
        {
            // Tags, not the passed objects, select what moves, because the attributes are reopened
            // for write here. Every attribute of the reference carrying one of these tags moves,
            // duplicates included.
            var tagsToMove = new HashSet<string>(attributeList.Select(attr => attr.Tag));
            using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // If the id does not open as a BlockReference, the method returns without a
                    // commit and nothing moves.
                    BlockReference br = tr.GetObject(blockRefId, OpenMode.ForWrite) as BlockReference;
                    if (br == null)
                        return;
                    foreach (ObjectId attId in br.AttributeCollection)
                    {
                        AttributeReference att = tr.GetObject(attId, OpenMode.ForWrite) as AttributeReference;
                        if (att != null && tagsToMove.Contains(att.Tag))
                        {
                            // Position and AlignmentPoint are both shifted, so the text moves
                            // whichever of the two its justification places it by.
                            att.Position = att.Position.Add(offset);
                            att.AlignmentPoint = att.AlignmentPoint.Add(offset);
                        }
                    }
                    tr.Commit();
                }
                catch (System.Exception ex)
                {
                    // An exception skips the commit, so no attribute keeps a new position, and the
                    // message is shown instead of the exception propagating.
                    Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowAlertDialog("Error moving attributes: " + ex.Message);
                }
            }
        }
    }
}
