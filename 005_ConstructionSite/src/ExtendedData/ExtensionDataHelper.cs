/*
 * Stores construction-site settings on AutoCAD objects in their extension dictionaries and reads
 * them back. AddData packs a model into an Xrecord under the "ConstructionSite" key as a fixed,
 * positional list of typed values. GetData hands that entry to the model's constructor through the
 * AutoCAD.Extensions ExtensionDictionary wrapper. Curve data sits under a separate
 * "ConstructionSiteCurve" key, which GetUniqueID can read and RemoveExtension deletes. All methods
 * except GetUniqueID start their own transaction on the active document, so when called inside an
 * outer transaction their changes nest in it and are kept only if it commits.
 */
using AutoCAD.Extensions.DatabaseServices;

namespace ConstructionSite.ExtendedData
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.DatabaseServices;
    using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

    /// <summary>
    /// extension data class helper
    /// </summary>
    public partial class ExtensionDataHelper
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
        /// context of key in xdata
        /// </summary>
        public const string PropUniqueID = "uniqueid";

        /// <summary>
        /// this function to get uniqid after selection in autocad editor
        /// </summary>
        public static int? GetUniqueID(ObjectId Id, bool IsCurve)
        {
            // Stays null unless the lookup below succeeds.
            int? uniqueID = null;

            try
            {
                // IsCurve chooses which entry is read: the curve key or the site key.
                ExtensionDictionary dic = AutoCAD.Extensions.DatabaseServices.ExtensionDictionary.Get(Id, IsCurve ? ExtensionNameCurve : ExtensionNameConstructionSite, OpenMode.ForRead);
                // nameof yields the identifier text "PropUniqueID", not the constant's value, so
                // that text is the key looked up. Any exception from the lookup is swallowed and
                // the result stays null.
                uniqueID = dic.Get<int>(nameof(PropUniqueID));
            }
            catch
            {
            }

            return uniqueID;
        }

        /// <summary>
        /// in order to check extension exist or no
        /// </summary>
        public static bool CheckIfExtensionAlreadyExist(ObjectId Id)
        {
            Document acDoc = AcadApp.DocumentManager.MdiActiveDocument;

            // This is a read-only check. Returning inside the using disposes the transaction
            // without a commit, which changes nothing.
            using (Transaction ta = acDoc.Database.TransactionManager.StartTransaction())
            {
                // Extention Dictionary
                ObjectId extensionDicID = ta.GetObject(Id, OpenMode.ForRead).ExtensionDictionary;

                if (extensionDicID == ObjectId.Null)
                    return false;


                DBDictionary extensionDic = (DBDictionary)ta.GetObject(extensionDicID, OpenMode.ForRead);

                // Only the site key counts; an object that has just a curve entry gives false.
                if (extensionDic.Contains(ExtensionNameConstructionSite))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// add construction site data to the entity as extension dictionary
        /// </summary>
        /// <param name="Id">ObjectId</param>
        /// <param name="_Model">construnctionSiteModel Object</param>
        /// <param name="IsRemoveOld">Remove Old Data</param>
        public static void AddData(ObjectId Id, ConstructionSite.Model.ConstrunctionSiteModel _Model, int? uniqueID, bool IsRemoveOld = true)
        {

            // When called from UpdateAllForgeConstructionSiteExtension, this transaction nests
            // inside that method's transaction.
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
                        // The record is positional: 0 sign name, 1 reference point as ToString
                        // text, 2 interval, 3 X offset, 4 invert flag, 5 curve-angle flag, 6
                        // rotation, 7 handle of the selected object, 8 Y offset, 9 unique id, 10
                        // SkipInterval, 11 SkipInStart, 12 SkipInEnd, 13 AddInterval, 14 start
                        // distance, 15 end distance. UpdateExtensionDictionary.GetSiteData and
                        // GetSiteUID read it by these indices, so new values must go at the end.
                        rb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, _Model.SelectedSign.Name.ToString()));
                        rb.Add(new TypedValue((int)DxfCode.ExtendedDataAsciiString, _Model.SelectedReferencePoint.ToString()));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.Interval));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.Xoffset));
                        rb.Add(new TypedValue((int)DxfCode.Bool, _Model.IsInvert));
                        rb.Add(new TypedValue((int)DxfCode.Bool, _Model.IsCurveAngle));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.RotationAngle));
                        // The persistent handle is stored rather than the ObjectId, because
                        // ObjectIds are only valid within a session. Readers turn the handle back
                        // into an id.
                        rb.Add(new TypedValue((int)DxfCode.Int64, _Model.SelectedObjectid.Handle.Value));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.YOffset));
                        // The nullable id is stored as a long; a null id is stored as the default value.
                        rb.Add(new TypedValue((int)DxfCode.Int64, (long)uniqueID.GetValueOrDefault()));
                        // The skip and add counts are written as 32-bit values, and the reader
                        // unboxes them as int.
                        rb.Add(new TypedValue((int)DxfCode.Int32, _Model.SkipInterval));
                        rb.Add(new TypedValue((int)DxfCode.Int32, _Model.SkipInStart));
                        rb.Add(new TypedValue((int)DxfCode.Int32, _Model.SkipInEnd));
                        rb.Add(new TypedValue((int)DxfCode.Int32, _Model.AddInterval));
                        // CurveH is dereferenced here, so it must be set on the model or the catch
                        // below drops the whole write.
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.CurveH.StartDistance));
                        rb.Add(new TypedValue((int)DxfCode.Real, _Model.CurveH.EndDistance));

                        // Associate the Xrecord with the
                        // Xrecord
                        xRec.Data = rb;

                        // Add the Xrecord to the dictionary
                        extensionDic.SetAt(ExtensionNameConstructionSite, xRec);
                        tr.AddNewlyCreatedDBObject(xRec, true);
                    }
                    // Commit also runs when IsRemoveOld is false and an entry already exists; that
                    // entry is left unchanged. Any exception skips Commit, and disposing the
                    // transaction rolls back its changes, including a newly created dictionary,
                    // without telling the caller.
                    tr.Commit();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// remove curve extention
        /// </summary>
        /// <param name="Id">curve Id</param>
        public static void RemoveExtension(ObjectId Id)
        {
            // Removes only the curve key, and only from a dictionary that already exists; an
            // object without one is left as it is.
            using (Transaction tr = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                try
                {
                    ObjectId extensionDicID = tr.GetObject(Id, OpenMode.ForRead).ExtensionDictionary;

                    // first check if extension dictionary exist
                    if (extensionDicID != ObjectId.Null)
                    {
                        // read extension dictionary
                        DBDictionary extensionDic = (DBDictionary)tr.GetObject(extensionDicID, OpenMode.ForWrite);

                        // second remove old data
                        if (extensionDic.Contains(ExtensionNameCurve))
                            extensionDic.Remove(ExtensionNameCurve);
                    }
                    // Failures are swallowed, and the uncommitted transaction is rolled back on
                    // dispose.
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
        public static ConstructionSite.Model.ConstrunctionSiteModel GetData(ObjectId Id, bool IsReadSigns = false, bool isrefresh = false)
        {
            ConstructionSite.Model.ConstrunctionSiteModel construnctionSiteModel = null;

            using (Transaction ta = AcadApp.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
            {
                // Extention Dictionary
                ObjectId extensionDicID = ta.GetObject(Id, OpenMode.ForRead).ExtensionDictionary;
                // No extension dictionary means no settings; the transaction is disposed on
                // return.
                if (extensionDicID == ObjectId.Null)
                {
                    return null;
                }

                DBDictionary extensionDic = (DBDictionary)ta.GetObject(extensionDicID, OpenMode.ForRead);

                if (extensionDic.Contains(ExtensionNameConstructionSite))
                {
                    // The model constructor reads the settings from this AutoCAD.Extensions
                    // wrapper; IsReadSigns and isrefresh are passed straight through.
                    ExtensionDictionary exdic = AutoCAD.Extensions.DatabaseServices.ExtensionDictionary.Get(Id, ExtensionNameConstructionSite, OpenMode.ForRead);

                    construnctionSiteModel = new ConstructionSite.Model.ConstrunctionSiteModel(exdic, IsReadSigns, isrefresh);
                }
            }
            // Null when the object has no extension dictionary or no site entry.
            return construnctionSiteModel;
        }
    }
}
