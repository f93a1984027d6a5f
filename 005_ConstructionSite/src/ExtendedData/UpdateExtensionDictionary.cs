/*
 * Maintains the extension-dictionary entries that link construction-site block references to their
 * curves. Site settings live in an Xrecord under "ConstructionSite" as 16 positional values;
 * GetSiteData and GetSiteUID read them back by index, so the order must match what AddData writes.
 * A curve carries a one-value Xrecord under "ConstructionSiteCurve" holding its unique id.
 * UpdateAllForgeConstructionSiteExtension walks every block reference and curve inside one outer
 * transaction. It erases references whose data no longer resolves and rewrites the rest through
 * helpers that start nested transactions. Readers that take a Transaction use the caller's; the
 * other methods start their own.
 */
using System.Linq;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Geometry;

namespace ConstructionSite.ExtendedData
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using ConstructionSite.Helpers;
    using ConstructionSite.Model;
    using System;
    using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

    /// <summary>
    /// extension data class helper
    /// </summary>
    public class UpdateExtensionDictionary
    {
        /// <summary>
        /// the name of extension
        /// </summary>
        private const string ExtensionNameConstructionSite = "ConstructionSite";
        /// <summary>
        /// the name of extension
        /// </summary>
        private const string ExtensionNameCurve = "ConstructionSiteCurve";

        /// <summary>
        /// read the unique id stored on a curve
        /// </summary>
        public static int? GetCurveUniqueid(ObjectId Id, Transaction ta)
        {
            Editor ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;

            int? uniqueID = null;

            // A null id returns null before any object is opened.
            if (Id.IsNull)
                return uniqueID;
            try
            {
                // Extention Dictionary
                ObjectId extensionDicID = ta.GetObject(Id, OpenMode.ForRead).ExtensionDictionary;

                if (extensionDicID == ObjectId.Null)
                    return uniqueID;

                DBDictionary extensionDic = (DBDictionary)ta.GetObject(extensionDicID, OpenMode.ForRead);

                // Only the curve key is consulted; a site entry on the same object is ignored.
                if (extensionDic.Contains(ExtensionNameCurve))
                {
                    ObjectId xrecordid = extensionDic.GetAt(ExtensionNameCurve);

                    Xrecord xrec = (Xrecord)ta.GetObject(xrecordid, OpenMode.ForRead);

                    TypedValue[] DataRows = xrec.Data.AsArray();

                    // Index 0 holds the id. Convert.ToInt32 accepts it whether it comes back as a
                    // 32-bit or 64-bit integer. A value outside the int range throws
                    // OverflowException, which the catch turns into null, as it does for a record
                    // with no data.
                    uniqueID = Convert.ToInt32(DataRows[0].Value);
                }
            }
            catch
            {

            }

            return uniqueID;
        }

        /// <summary>
        /// add construction site data to the entity as extension dictionary
        /// </summary>
        /// <param name="Id">ObjectId</param>
        /// <param name="_Model">construnctionSiteModel Object</param>
        /// <param name="IsRemoveOld">Remove Old Data</param>
        public static void AddData(ObjectId Id, ConstructionSite.Model.ConstrunctionSiteModel _Model, int? uniqueID, bool IsRemoveOld = true)
        {

            // Same steps and record layout as ExtensionDataHelper.AddData; the index list
            // documented there applies here too.
            using (Transaction tr = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                try
                {
                    // Opened for read and upgraded only when an extension dictionary has to be
                    // created.
                    DBObject entity = tr.GetObject(Id, OpenMode.ForRead);
                    ObjectId extensionDicID = entity.ExtensionDictionary;

                    // first create extension dictionary on entity
                    if (extensionDicID == ObjectId.Null)
                    {
                        entity.UpgradeOpen();
                        entity.CreateExtensionDictionary();
                        extensionDicID = entity.ExtensionDictionary;
                    }

                    // read extension dictionary
                    DBDictionary extensionDic = (DBDictionary)tr.GetObject(extensionDicID, OpenMode.ForWrite);

                    // second remove old data
                    if (IsRemoveOld && extensionDic.Contains(ExtensionNameConstructionSite))
                        extensionDic.Remove(ExtensionNameConstructionSite);

                    // third write new data if not already exist
                    if (!extensionDic.Contains(ExtensionNameConstructionSite))
                    {
                        if (!extensionDic.IsWriteEnabled)
                            extensionDic.UpgradeOpen();

                        // Create the Xrecord
                        Xrecord xRec = new Xrecord();
                        ResultBuffer rb = new ResultBuffer();
                        rb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, _Model.SelectedSign.Name.ToString()));
                        rb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, _Model.SelectedReferencePoint.ToString()));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.Interval));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.Xoffset));
                        rb.Add(new TypedValue((int)DxfCode.Bool, _Model.IsInvert));
                        rb.Add(new TypedValue((int)DxfCode.Bool, _Model.IsCurveAngle));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.RotationAngle));
                        rb.Add(new TypedValue((int)DxfCode.Int64, _Model.SelectedObjectid.Handle.Value));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.YOffset));
                        // A null uniqueID is written as 0, and GetSiteUID later reads it back as
                        // 0, not null.
                        rb.Add(new TypedValue((int)DxfCode.Int64, (long)uniqueID.GetValueOrDefault()));
                        rb.Add(new TypedValue((int)DxfCode.Int32, _Model.SkipInterval));
                        rb.Add(new TypedValue((int)DxfCode.Int32, _Model.SkipInStart));
                        rb.Add(new TypedValue((int)DxfCode.Int32, _Model.SkipInEnd));
                        rb.Add(new TypedValue((int)DxfCode.Int32, _Model.AddInterval));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.CurveH.StartDistance));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.CurveH.EndDistance));

                        // Associate the Xrecord with the
                        // Xrecord
                        xRec.Data = rb;

                        // Add the Xrecord to the dictionary
                        extensionDic.SetAt(ExtensionNameConstructionSite, xRec);
                        tr.AddNewlyCreatedDBObject(xRec, true);
                    }
                    // Commit also runs when IsRemoveOld is false and an entry already exists,
                    // leaving it as it was. Any exception skips Commit, so disposing the
                    // transaction rolls back everything it did.
                    tr.Commit();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// read construction site data from the extension dictionary
        /// </summary>
        /// <param name="Id">ObjectId</param>
        public static ConstrunctionSiteModel GetSiteData(ObjectId Id, Transaction ta, bool isrefresh, bool IsReadSigns = false)
        {
            ConstructionSite.Model.ConstrunctionSiteModel construnctionSiteModel = null;
            Document Dwg = AcadApp.DocumentManager.MdiActiveDocument;
            Database db = Dwg.Database;
            Editor ed = Dwg.Editor;

            // Extention Dictionary
            ObjectId extensionDicID = ta.GetObject(Id, OpenMode.ForRead).ExtensionDictionary;
            // No extension dictionary gives null.
            if (extensionDicID == ObjectId.Null)
            {
                return null;
            }

            DBDictionary extensionDic = (DBDictionary)ta.GetObject(extensionDicID, OpenMode.ForRead);

            // Without a site entry the method also returns null.
            if (extensionDic.Contains(ExtensionNameConstructionSite))
            {
                ObjectId xrecordid = extensionDic.GetAt(ExtensionNameConstructionSite);

                Xrecord xrec = (Xrecord)ta.GetObject(xrecordid, OpenMode.ForRead);

                TypedValue[] DataRows = xrec.Data.AsArray();




                // Indices follow AddData's order. The unboxing casts need the exact stored type
                // (double for reals, int for the Int32 counts, long for index 9). Nothing in this
                // method catches, so a wrong type or a short record throws to the caller.
                string SelectedSignName = (string)DataRows[0].Value;
                // The reference point was stored with ToString, so Enum.Parse turns the stored
                // name back into the value. A name that is no longer in the enum throws
                // ArgumentException.
                ReferencePointType SelectedRefrencePoint = (ReferencePointType)Enum.Parse(typeof(ReferencePointType), (string)DataRows[1].Value);
                double Interval = (double)DataRows[2].Value;
                double Xoffset = (double)DataRows[3].Value;
                bool isInvert = Convert.ToBoolean(DataRows[4].Value);
                bool isCurveAngle = Convert.ToBoolean(DataRows[5].Value);
                double RotationAngle = (double)DataRows[6].Value;
                double Yoffset = (double)DataRows[8].Value;
                // Read as long because AddData writes it as Int64; it is narrowed to int when
                // passed to the model.
                long uniqueID = (long)DataRows[9].Value;
                int skipInterval = (int)DataRows[10].Value;
                int skipInStart = (int)DataRows[11].Value;
                int skipInEnd = (int)DataRows[12].Value;
                int addInterval = (int)DataRows[13].Value;
                double StartDistance = (double)DataRows[14].Value;
                double EndDistance = (double)DataRows[15].Value;

                // Index 7 holds the handle of the selected object, turned back into an ObjectId in
                // this database.
                ObjectId objectid = CivilHelper.GetObjectIDFromHandle(db, (long)DataRows[7].Value);
                // The curve is resolved from both the handle-derived id and the stored unique id.
                ObjectId<Curve> curve = (ObjectId<Curve>)CurveHelper.GetValidCurveOlD(objectid, uniqueID);


                // isrefresh and IsReadSigns go straight through to the model; the update pass
                // passes true for both.
                construnctionSiteModel = new ConstructionSite.Model.ConstrunctionSiteModel(SelectedSignName, SelectedRefrencePoint, Interval, Xoffset, Yoffset,
                                             isInvert, isCurveAngle, RotationAngle, curve, IsReadSigns, (int)uniqueID, skipInterval, addInterval, skipInStart, skipInEnd, StartDistance, EndDistance, isrefresh);

                // A handle that resolves to a null id makes the method return null even though a
                // model was built. UpdateAllForgeConstructionSiteExtension erases the block
                // reference in that case.
                if (objectid.IsNull)
                {
                    return null;
                }



            }
            return construnctionSiteModel;
        }

        /// <summary>
        /// read the unique id of the construction site data
        /// </summary>
        /// <param name="Id">ObjectId</param>
        public static int? GetSiteUID(ObjectId Id, Transaction ta)
        {
            int? uid = null;

            // Extention Dictionary
            ObjectId extensionDicID = ta.GetObject(Id, OpenMode.ForRead).ExtensionDictionary;

            // No extension dictionary gives null.
            if (extensionDicID == ObjectId.Null)
                return null;

            DBDictionary extensionDic = (DBDictionary)ta.GetObject(extensionDicID, OpenMode.ForRead);

            // A missing site entry also gives null.
            if (extensionDic.Contains(ExtensionNameConstructionSite))
            {
                ObjectId xrecordid = extensionDic.GetAt(ExtensionNameConstructionSite);

                Xrecord xrec = (Xrecord)ta.GetObject(xrecordid, OpenMode.ForRead);

                TypedValue[] DataRows = xrec.Data.AsArray();

                // The value is stored as a 64-bit integer, so it has to be unboxed as long first;
                // unboxing it straight to int would throw InvalidCastException.
                uid = (int)(long)DataRows[9].Value;
            }
            return uid;
        }

        /// <summary>
        /// rewrite the construction site and curve extensions of all entities in the drawing
        /// </summary>
        public static void UpdateAllForgeConstructionSiteExtension()
        {
            Document Dwg = AcadApp.DocumentManager.MdiActiveDocument;
            Database db = Dwg.Database;
            Editor ed = Dwg.Editor;
            // One outer transaction covers both loops. The helpers called inside start their own
            // transactions, which nest in this one, so nothing is saved unless the Commit at the
            // end runs.
            using (Transaction ta = Dwg.TransactionManager.StartTransaction())
            {

                // ToList fixes the set of ids before the loop starts, so erasing references inside
                // it works on that fixed list.
                foreach (ObjectId<BlockReference> entid in db.GetAllObjectIdsOfType<BlockReference>().ToList())
                {
                    ObjectId Id = entid;
                    // IsConstructionSite opens its own nested transaction just to test for the
                    // site key.
                    if (UpdateExtensionDictionary.IsConstructionSite(Id))
                    {
                        //remove & Recreate
                        ConstrunctionSiteModel Model = UpdateExtensionDictionary.GetSiteData(Id, ta, true,true);
                        // The site key is known to exist at this point, so null here means the
                        // stored handle no longer resolves, and the reference is erased.
                        if (Model is null)
                        {
                            ta.GetObject(Id, OpenMode.ForWrite).Erase();
                        }
                        else
                        {

                            // The old entry is dropped first. ExtensionDataHelper.AddData then
                            // writes a fresh record from the model just read, keeping the model's
                            // uniqueID.
                            UpdateExtensionDictionary.RemoveExtensionSite(Id);
                            ExtensionDataHelper.AddData(Id, Model, Model.uniqueID);
                        }

                    }
                }


                // Second pass: only curves whose curve entry yields an id are rebuilt; all other
                // curves are left untouched.
                foreach (ObjectId<Curve> entid in db.GetAllObjectIdsOfType<Curve>().ToList())
                {
                    ObjectId Id = entid;
                    // Read through the outer transaction, so it sees changes that the nested
                    // transactions of earlier iterations committed into it.
                    int? uniqueID = UpdateExtensionDictionary.GetCurveUniqueid(Id, ta);
                    if (uniqueID != null)
                    {
                        // After removal, AddDataToCurve writes the id read here again, so the sets
                        // stay linked to their curve.
                        UpdateExtensionDictionary.RemoveExtension(Id);
                        ExtensionDataHelper.AddDataToCurve(Id, uniqueID);
                    }
                }

                ta.Commit();
            }

        }

        /// <summary>
        /// create a property extension to civil line
        /// </summary>
        public static void AddDataToCurve(ObjectId Id, int? UniqueID, bool IsRemoveOld = true)
        {

            using (Transaction tr = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                // An id already stored on the curve wins over the one passed in.
                int? storedID = GetCurveUniqueid(Id, tr);

                // When an id is already stored, nothing is written at all, even with IsRemoveOld
                // set, and the transaction commits with no change.
                if (!storedID.HasValue)
                {
                    // Without an id passed in, a hash of a new Guid gives a random 32-bit id; it is
                    // not checked against ids already in the drawing.
                    UniqueID ??= Guid.NewGuid().GetHashCode();

                    // Exceptions here are swallowed, but Commit below still runs. An extension
                    // dictionary created before a failure is therefore kept.
                    try
                    {
                        DBObject entity = tr.GetObject(Id, OpenMode.ForRead);
                        ObjectId extensionDicID = entity.ExtensionDictionary;

                        // first create extension dictionary on entity
                        if (extensionDicID == ObjectId.Null)
                        {
                            entity.UpgradeOpen();
                            entity.CreateExtensionDictionary();
                            extensionDicID = entity.ExtensionDictionary;
                        }

                        // read extension dictionary
                        DBDictionary extensionDic = (DBDictionary)tr.GetObject(extensionDicID, OpenMode.ForWrite);

                        // second remove old data
                        if (IsRemoveOld && extensionDic.Contains(ExtensionNameCurve))
                            extensionDic.Remove(ExtensionNameCurve);

                        // third write new data if not already exist
                        if (!extensionDic.Contains(ExtensionNameCurve))
                        {

                            if (!extensionDic.IsWriteEnabled)
                                extensionDic.UpgradeOpen();

                            // Create the Xrecord
                            Xrecord xRec = new Xrecord();
                            ResultBuffer rb = new ResultBuffer();
                            // The single value sits at index 0, where GetCurveUniqueid reads it.
                            rb.Add(new TypedValue((int)DxfCode.Int64, UniqueID));

                            // Associate the Xrecord with the
                            // Xrecord
                            xRec.Data = rb;

                            // Add the Xrecord to the dictionary
                            extensionDic.SetAt(ExtensionNameCurve, xRec);
                            tr.AddNewlyCreatedDBObject(xRec, true);

                        }
                    }
                    catch
                    {

                    }
                }

                tr.Commit();
            }
        }

        /// <summary>
        /// remove curve extention
        /// </summary>
        /// <param name="Id">curve Id</param>
        public static void RemoveExtension(ObjectId Id)
        {
            // Unlike the ExtensionDataHelper version, this one gives an object without an
            // extension dictionary a new, empty dictionary and commits it, even though there is no
            // curve entry to remove.
            using (Transaction tr = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                try
                {
                    DBObject entity = tr.GetObject(Id, OpenMode.ForRead);
                    ObjectId extensionDicID = entity.ExtensionDictionary;

                    // first check if extension dictionary exist
                    if (extensionDicID == ObjectId.Null)
                    {
                        entity.UpgradeOpen();
                        entity.CreateExtensionDictionary();
                        extensionDicID = entity.ExtensionDictionary;
                    }

                    // read extension dictionary
                    DBDictionary extensionDic = (DBDictionary)tr.GetObject(extensionDicID, OpenMode.ForWrite);

                    // second remove old data
                    if (extensionDic.Contains(ExtensionNameCurve))
                        extensionDic.Remove(ExtensionNameCurve);
                    tr.Commit();
                }
                catch
                {

                }
            }
        }
        /// <summary>
        /// True only when the object has an extension dictionary holding the site key. Runs in its
        /// own transaction, which only reads and is disposed without a commit.
        /// </summary>
        public static bool IsConstructionSite(ObjectId Id)
        {

            using (Transaction ta = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                // Extention Dictionary
                ObjectId extensionDicID = ta.GetObject(Id, OpenMode.ForRead).ExtensionDictionary;

                if (extensionDicID == ObjectId.Null)
                {
                    return false;
                }

                DBDictionary extensionDic = (DBDictionary)ta.GetObject(extensionDicID, OpenMode.ForRead);

                return extensionDic.Contains(ExtensionNameConstructionSite);
            }
        }

        /// <summary>
        /// remove construction site extention
        /// </summary>
        /// <param name="Id">entity Id</param>
        public static void RemoveExtensionSite(ObjectId Id)
        {
            // Same pattern as RemoveExtension but for the site key. It also creates an empty
            // dictionary when none exists, and it swallows failures, which leaves the uncommitted
            // transaction to roll back.
            using (Transaction tr = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                try
                {
                    DBObject entity = tr.GetObject(Id, OpenMode.ForRead);
                    ObjectId extensionDicID = entity.ExtensionDictionary;

                    // first check if extension dictionary exist
                    if (extensionDicID == ObjectId.Null)
                    {
                        entity.UpgradeOpen();
                        entity.CreateExtensionDictionary();
                        extensionDicID = entity.ExtensionDictionary;
                    }

                    // read extension dictionary
                    DBDictionary extensionDic = (DBDictionary)tr.GetObject(extensionDicID, OpenMode.ForWrite);

                    // second remove old data
                    if (extensionDic.Contains(ExtensionNameConstructionSite))
                        extensionDic.Remove(ExtensionNameConstructionSite);
                    tr.Commit();
                }
                catch
                {

                }
            }
        }
    }
}
