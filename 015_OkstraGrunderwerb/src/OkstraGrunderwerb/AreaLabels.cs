/*
 * Places and refreshes parcel label block references in the current drawing. CreateOrUpdateLabel
 * chooses a block name from the parcel's flags. It erases an existing label when no flag is set,
 * inserts a new label when none exists, and otherwise defers to UpdateLabel. UpdateLabel either
 * rewrites attributes in place or replaces the reference with one of another block, keeping the
 * old rotation, scale and position. GetAttributes with AddSortedOrder, and UpdateAttributes, apply
 * the same numbering rules to new and existing labels, and both write a fresh label id and the
 * numbers back onto the parcel. All work runs in the caller's transaction, and _Settings must hold
 * a block layer id before any label is created or updated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

using C3D.AutoCAD.EditorInput;

using Grunderwerb.Geospatial.Data;

using OkstraGrunderwerb.Data;
using autocad = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.DatabaseServices;


namespace OkstraGrunderwerb
{

    partial class AreaLabels()
    {
        /// <summary>
        /// A name equal to this prefix alone means the parcel has none of the acquisition or charge
        /// flags, and CreateOrUpdateLabel treats that as "no label wanted".
        /// </summary>
        public const string BlockNamePrefix = "DE_GEW_";
        public IEnumerable<Parcel> ParcelsFromDrawing { get; set; }
        private Data.Settings _Settings { get; set; }

        /// <summary>
        /// The return value is non-null only when a new reference was inserted. It is null when a
        /// label was erased, when attributes were updated in place, or when insertion produced no
        /// id. Example: a parcel that is only temporarily charged gets the name "DE_GEW_V"; without
        /// an existing label, CreateLabel inserts that block.
        /// </summary>
        private ObjectId CreateOrUpdateLabel(Transaction ta, Parcel parcel)
        {
            var name = GetLabelBlockName(parcel);
            // existingblockId is only meaningful when hasLabel is true.
            var hasLabel = Helpers.HasLabel(parcel, out var existingblockId, ta);
            if (name == BlockNamePrefix)
            {

                if (hasLabel)
                {
                    Helpers.EraseBlock(ta, existingblockId);
                }
                return ObjectId.Null;
            }

            // Check if label already exists
            if (!hasLabel)
            {
                var id = CreateLabel(parcel, name, ta);
                return id.IsNull ? ObjectId.Null : id;
            }

            // UpdateLabel returns null when it rewrote the existing label in place, so a kept
            // label also yields null here.
            var updatedid = UpdateLabel(parcel, existingblockId, ta);
            return updatedid.IsNull ? ObjectId.Null : updatedid;
        }


        /// <summary>
        /// Appends letters in the fixed order E, V, B, one per flag group. All flags set give
        /// "DE_GEW_EVB"; only the permanent charge gives "DE_GEW_B". If a flag getter throws, the
        /// remaining checks are skipped and the letters added so far are kept.
        /// </summary>
        private string GetLabelBlockName(Parcel parcel)
        {
            string k = BlockNamePrefix;
            try
            {
                if (parcel.HasToBeAcquired || parcel.HasResidualLandAcquisition || parcel.HasBackwardLandAcquisition)
                    k += "E";
                if (parcel.HasTemporarilyCharged)
                    k += "V";
                if (parcel.HasPermanentlyCharged)
                    k += "B";
            }
            catch
            {

            }
            return k;
        }

        /// <summary>
        /// Imports the block definition named newBlockName from the resource drawing, builds its
        /// attributes, and inserts it on the settings layer. Without a template reference it goes
        /// at the parcel centroid. With one, it copies the template's rotation, X scale and
        /// position. An annotative result receives every annotation scale of the drawing.
        /// Exceptions after the layer lookup are swallowed.
        /// </summary>
        private ObjectId CreateLabel(Parcel parcel, string newBlockName, Transaction ta, BlockReference Existingblock = null)
        {
            // The Resources folder is looked up beside the assembly's parent directory. Single
            // throws when the folder or the drawing is missing or duplicated, and this happens
            // outside the try block, so the exception reaches the caller.
            var filedir = new FileInfo(typeof(AreaLabels).Assembly.Location).Directory.Parent.GetDirectories("Resources").Single().GetFiles("DE_GEW_Bloecke_V2020.dwg").Single();
            Document doc = autocad.DocumentManager.CurrentDocument;

            Helpers.MyImportBlockFromDwg(doc, filedir, newBlockName);

            var attributes = GetAttributes(parcel, newBlockName);

            // The layer is opened only for its name, because the insertion call takes a layer name
            // rather than an id.
            var layer = (LayerTableRecord)ta.GetObject(_Settings.BlockLayer, OpenMode.ForRead);
            ObjectId<BlockReference> id = default;
            try
            {

                if (Existingblock != null)
                {
                    // Inserting at the origin lets rotation and scaling act about the origin
                    // before the final move. Rotation goes about the new block's normal, scaling
                    // by the template's X factor only, then a displacement by the vector from the
                    // origin to the template's position. Moving last keeps the first two
                    // transforms centred on the insertion point.
                    id = doc.TryInsertBlockReference(newBlockName, Point3d.Origin, attributes, layer.Name);
                    using (var newblock = (BlockReference)ta.GetObject((ObjectId)id, OpenMode.ForWrite))
                    {
                        newblock.TransformBy(Matrix3d.Rotation(Existingblock.Rotation, newblock.Normal, Point3d.Origin));
                        newblock.TransformBy(Matrix3d.Scaling(Existingblock.ScaleFactors.X, newblock.Position));

                        newblock.TransformBy(Matrix3d.Displacement(new Point3d(0,0,0).GetVectorTo(Existingblock.Position)));

                        // Flags the transformed reference so its graphics are regenerated.
                        newblock.RecordGraphicsModified(true);
                    }
                }
                else
                {
                    id = doc.TryInsertBlockReference(newBlockName, parcel.Centroid, attributes, layer.Name);
                }


                if (!id.IsNull)
                {
                    var block = (BlockReference)ta.GetObject((ObjectId)id, OpenMode.ForWrite);
                    // ACDB_ANNOTATIONSCALES is the drawing's collection of annotation scale
                    // contexts.
                    ObjectContextCollection occ = doc.Database.ObjectContextManager.GetContextCollection("ACDB_ANNOTATIONSCALES");

                    if (block.Annotative is AnnotativeStates.True)
                    {
                        foreach (ObjectContext OC in occ)
                        {
                            // Only scales the block lacks are added, and a failure on one scale is
                            // ignored so the loop goes on with the rest.
                            if (!ObjectContexts.HasContext(block, OC))
                            {
                                try
                                {
                                    ObjectContexts.AddContext(block, OC);
                                }
                                catch
                                {

                                }
                            }
                        }
                    }

                }
            }
            catch { }
            return (ObjectId)id;
        }

        /// <summary>
        /// Builds the tag-to-value map used at insertion and draws a new id from LabelID.GetId.
        /// Example: with id 7 and the acquire and permanent flags, GEW_E_NR and GEW_B_NR both start
        /// as "1.7". AddSortedOrder then turns them into "1.7.1" and "1.7.2". The id is also stored
        /// on the parcel.
        /// </summary>
        private Dictionary<string, string> GetAttributes(Parcel parcel, string BlockName)
        {
            Dictionary<string, string> Attributes = new Dictionary<string, string>();

            var LabelID = OkstraGrunderwerb.Data.LabelID.GetId().ToString(CultureInfo.InvariantCulture);
            Attributes.Add("NAME", BlockName);
            Attributes.Add("AX_FLURSTUECK_FID", parcel.FLURSTUECKSKENNZEICHEN);
            // An empty or null Flur number is written as "0".
            if (String.IsNullOrEmpty(parcel.FLURNUMMER))
            {
                Attributes.Add("GEW_FLUR", "0");
            }
            else
            {
                Attributes.Add("GEW_FLUR", parcel.FLURNUMMER);
            }

            // Counter and denominator are joined with a slash, so 12 and 3 give "12/3". An empty
            // denominator leaves only the counter.
            if (parcel.NENNER != "")
            {
                Attributes.Add("GEW_FLURSTK", parcel.ZAEHLER + "/" + parcel.NENNER);
            }
            else
            {
                Attributes.Add("GEW_FLURSTK", parcel.ZAEHLER);
            }
            Attributes.Add("GEW_FLURSTKFLAECHE", parcel.AMTLICHEFLAECHE);
            // NR and FL entries are added only for set flags. AddSortedOrder indexes exactly the
            // entries added for the same flags, so its lookups find them.
            if (parcel.HasPermanentlyCharged)
            {
                Attributes.Add("GEW_B_NR", "1." + LabelID);
                Attributes.Add("GEW_B_FL", parcel.GetpermanentlyChargedArea().ToString(CultureInfo.InvariantCulture));
            }
            if (parcel.HasTemporarilyCharged)
            {
                Attributes.Add("GEW_V_NR", "1." + LabelID);
                Attributes.Add("GEW_V_FL", parcel.GetTemporarilyChargedArea().ToString(CultureInfo.InvariantCulture));
            }
            if (parcel.HasToBeAcquired || parcel.HasResidualLandAcquisition || parcel.HasBackwardLandAcquisition)
            {
                Attributes.Add("GEW_E_NR", "1." + LabelID);
                Attributes.Add("GEW_E_FL", parcel.GetToBeAcquiredAreaWithResidualandBackwar().ToString(CultureInfo.InvariantCulture));
            }
            
            parcel.LabelID = LabelID;

            AddSortedOrder(parcel, Attributes);
           

            return Attributes;
        }
        /// <summary>
        /// Appends a position suffix to each present number in the order E, V, B, counting from 1
        /// among the present ones. V and B without E give V ".1" and B ".2"; all three give E ".1",
        /// V ".2", B ".3". Each result is also stored on the parcel. With no flag set no branch
        /// matches, and nothing changes.
        /// </summary>
        private void AddSortedOrder(Parcel parcel, Dictionary<string, string> Attributes)
        {
            var hasresidual = parcel.HasToBeAcquired || parcel.HasResidualLandAcquisition || parcel.HasBackwardLandAcquisition;
            if (parcel.HasPermanentlyCharged && parcel.HasTemporarilyCharged && hasresidual)
            {
                Attributes["GEW_E_NR"] += ".1";
                parcel.ToBeAcquiredID = Attributes["GEW_E_NR"];
                Attributes["GEW_V_NR"] += ".2";
                parcel.TemporarilyChargedID = Attributes["GEW_V_NR"];
                Attributes["GEW_B_NR"] += ".3";
                parcel.PermanentlyChargedID = Attributes["GEW_B_NR"];
            }
            else if (hasresidual && parcel.HasTemporarilyCharged && !parcel.HasPermanentlyCharged)
            {

                Attributes["GEW_E_NR"] += ".1";
                parcel.ToBeAcquiredID = Attributes["GEW_E_NR"];
                Attributes["GEW_V_NR"] += ".2";
                parcel.TemporarilyChargedID = Attributes["GEW_V_NR"];
            }
            else if (hasresidual && !parcel.HasTemporarilyCharged && parcel.HasPermanentlyCharged)
            {

                Attributes["GEW_E_NR"] += ".1";
                parcel.ToBeAcquiredID = Attributes["GEW_E_NR"];
                Attributes["GEW_B_NR"] += ".2";
                parcel.PermanentlyChargedID = Attributes["GEW_B_NR"];
            }
            else if (hasresidual && !parcel.HasTemporarilyCharged && !parcel.HasPermanentlyCharged)
            {
                Attributes["GEW_E_NR"] += ".1";
                parcel.ToBeAcquiredID = Attributes["GEW_E_NR"];
            }
            else if (!hasresidual && parcel.HasTemporarilyCharged && !parcel.HasPermanentlyCharged)
            {
                Attributes["GEW_V_NR"] += ".1";
                parcel.TemporarilyChargedID = Attributes["GEW_V_NR"];
            }
            else if (!hasresidual && parcel.HasTemporarilyCharged && parcel.HasPermanentlyCharged)
            {
                Attributes["GEW_V_NR"] += ".1";
                parcel.TemporarilyChargedID = Attributes["GEW_V_NR"];
                Attributes["GEW_B_NR"] += ".2";
                parcel.PermanentlyChargedID = Attributes["GEW_B_NR"];
            }
            else if (!hasresidual && !parcel.HasTemporarilyCharged && parcel.HasPermanentlyCharged)
            {

                Attributes["GEW_B_NR"] += ".1";
                parcel.PermanentlyChargedID = Attributes["GEW_B_NR"];
            }
        }
        /// <summary>
        /// Compares the wanted name with the existing reference's block name. On a match, the
        /// attributes are rewritten and null is returned. Otherwise a new label is created using
        /// the old reference as placement template, the old one is erased, and the new id is
        /// returned.
        /// </summary>
        private ObjectId UpdateLabel(Parcel parcel, ObjectId ExistingblockID, Transaction ta)
        {

            var currentblockname = GetLabelBlockName(parcel);
            var existingblock = (BlockReference)ta.GetObject(ExistingblockID, OpenMode.ForRead);
            if (currentblockname == existingblock.Name)
            {
                UpdateAttributes(parcel, ExistingblockID, ta);
            }
            else
            {
                // The new label is created before the old one is erased, because CreateLabel reads
                // the old reference's rotation, scale and position.
                var newLabelId = CreateLabel(parcel, currentblockname, ta, existingblock);
                // The reference was opened for read, so it must be upgraded before Erase.
                if (!existingblock.IsWriteEnabled)
                    existingblock.UpgradeOpen();
                existingblock.Erase();
                return newLabelId;
            }

            return ObjectId.Null;

        }

        /// <summary>
        /// Moves the reference to the settings layer and draws a fresh label id. It then rewrites
        /// each attribute by exact tag match and leaves unknown tags untouched. The numbering
        /// repeats the AddSortedOrder rules on existing attribute references. An NR tag whose flag
        /// group is no longer set keeps its old text.
        /// </summary>
        private void UpdateAttributes(Parcel parcel, ObjectId ExistingblockID, Transaction ta)
        {
            var existingblock = (BlockReference)ta.GetObject(ExistingblockID, OpenMode.ForWrite);

            var multielementLabel = parcel.HasToBeAcquired || parcel.HasResidualLandAcquisition || parcel.HasBackwardLandAcquisition;

            using (existingblock)
            {
                existingblock.LayerId = _Settings.BlockLayer;

                var labelid = OkstraGrunderwerb.Data.LabelID.GetId().ToString(CultureInfo.InvariantCulture);
                parcel.LabelID = labelid;
                foreach (ObjectId id in existingblock.AttributeCollection)
                {
                    var attref = (AttributeReference)ta.GetObject(id, OpenMode.ForWrite);
                    if (attref.Tag == "AX_FLURSTUECK_FID")
                        attref.TextString = parcel.FLURSTUECKSKENNZEICHEN;
                    else if (attref.Tag == "GEW_FLUR")
                        attref.TextString = String.IsNullOrEmpty(parcel.FLURNUMMER) ? "0" : parcel.FLURNUMMER;
                    else if (attref.Tag == "GEW_FLURSTK" && parcel.NENNER != "")
                        attref.TextString = parcel.ZAEHLER + "/" + parcel.NENNER;
                    else if (attref.Tag == "GEW_FLURSTK")
                        attref.TextString = parcel.ZAEHLER;
                    else if (attref.Tag == "GEW_FLURSTKFLAECHE")
                        attref.TextString = parcel.AMTLICHEFLAECHE;
                    else if (attref.Tag == "GEW_E_FL")
                        attref.TextString = parcel.GetToBeAcquiredAreaWithResidualandBackwar().ToString(CultureInfo.InvariantCulture);
                    else if (attref.Tag == "GEW_V_FL")
                        attref.TextString = parcel.GetTemporarilyChargedArea().ToString(CultureInfo.InvariantCulture);
                    else if (attref.Tag == "GEW_B_FL")
                        attref.TextString = parcel.GetpermanentlyChargedArea().ToString(CultureInfo.InvariantCulture);

                    // This second chain runs for every attribute after the value chain above and
                    // sets only the NR tags. The same flag combination gives the same suffixes as
                    // AddSortedOrder, for example V and B alone give ".1" and ".2".
                    if (parcel.HasPermanentlyCharged && parcel.HasTemporarilyCharged && multielementLabel)
                    {
                        if (attref.Tag == "GEW_E_NR")
                        {
                            attref.TextString = "1." + labelid + ".1";
                            parcel.ToBeAcquiredID = attref.TextString;
                        }
                        else if (attref.Tag == "GEW_V_NR")
                        {
                            attref.TextString = ("1." + labelid + ".2");
                            parcel.TemporarilyChargedID = attref.TextString;
                        }
                        else if (attref.Tag == "GEW_B_NR")
                        {
                            attref.TextString = ("1." + labelid + ".3");
                            parcel.PermanentlyChargedID = attref.TextString;
                        }

                    }
                    else if (multielementLabel && parcel.HasTemporarilyCharged && !parcel.HasPermanentlyCharged)
                    {
                        if (attref.Tag == "GEW_E_NR")
                        {
                            attref.TextString = ("1." + labelid + ".1");
                            parcel.ToBeAcquiredID = attref.TextString;
                        }
                        else if (attref.Tag == "GEW_V_NR")
                        {
                            attref.TextString = ("1." + labelid + ".2");
                            parcel.TemporarilyChargedID = attref.TextString;
                        }
                    }
                    else if (multielementLabel && !parcel.HasTemporarilyCharged && parcel.HasPermanentlyCharged)
                    {
                        if (attref.Tag == "GEW_E_NR")
                        {
                            attref.TextString = ("1." + labelid + ".1");
                            parcel.ToBeAcquiredID = attref.TextString;
                        }
                        else if (attref.Tag == "GEW_B_NR")
                        {
                            attref.TextString = ("1." + labelid + ".2");
                            parcel.PermanentlyChargedID = attref.TextString;
                        }
                    }
                    else if (multielementLabel && !parcel.HasTemporarilyCharged && !parcel.HasPermanentlyCharged)
                    {
                        if (attref.Tag == "GEW_E_NR")
                        {
                            attref.TextString = ("1." + labelid + ".1");
                            parcel.ToBeAcquiredID = attref.TextString;

                        }
                    }
                    else if (!multielementLabel && parcel.HasTemporarilyCharged && !parcel.HasPermanentlyCharged)
                    {
                        if (attref.Tag == "GEW_V_NR")
                        {
                            attref.TextString = ("1." + labelid + ".1");
                            parcel.TemporarilyChargedID = attref.TextString;
                        }
                    }
                    else if (!multielementLabel && parcel.HasTemporarilyCharged && parcel.HasPermanentlyCharged)
                    {
                        if (attref.Tag == "GEW_V_NR")
                        {
                            attref.TextString = ("1." + labelid + ".1");
                            parcel.TemporarilyChargedID = attref.TextString;
                        }
                        else if (attref.Tag == "GEW_B_NR")
                        {
                            attref.TextString = ("1." + labelid + ".2");
                            parcel.PermanentlyChargedID = attref.TextString;
                        }
                    }
                    else if (!multielementLabel && !parcel.HasTemporarilyCharged && parcel.HasPermanentlyCharged)
                    {
                        if (attref.Tag == "GEW_B_NR")
                        {
                            attref.TextString = ("1." + labelid + ".1");
                            parcel.PermanentlyChargedID = attref.TextString;
                        }
                    }
                }
                // Flags the reference so the changed attribute text is redrawn.
                existingblock.RecordGraphicsModified(true);
            }

        }
    }
}
