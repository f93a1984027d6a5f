/*
 * Static helpers for a Civil 3D drawing: turning a face into a closed polyline, listing sample
 * line label styles by name, and interactive picks of a band label group or a sample line group.
 * Each database read runs inside the current document's top transaction through the Use helpers.
 * The two pick methods return ObjectId.Null whenever no suitable object is obtained, so callers
 * test for Null rather than catching exceptions.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions.DatabaseServices;
using AutoCAD.Extensions.Geometry;
using System;
using System.Collections.Generic;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;

namespace ProfileViewBandModifier.Helper
{
    public partial class CivilHelper
    {
        /// <summary>
        /// Each of the face's four vertices is flattened to 2D and appended with zero bulge and
        /// width, then the outline is closed. The polyline is built in memory only and is not added
        /// to any database.
        /// </summary>
        public static Polyline ConvertFaceToPolyline(Face face, Transaction ta)
        {
            var pline = new Polyline();
            pline.AddVertexAt(0, face.GetVertexAt(0 ).To2d(), 0, 0, 0);
             pline.AddVertexAt(1, face.GetVertexAt(1).To2d(), 0, 0, 0);
             pline.AddVertexAt(2, face.GetVertexAt(2).To2d(), 0, 0, 0);
             pline.AddVertexAt(3, face.GetVertexAt(3).To2d(), 0, 0, 0);

             pline.Closed = true;
            return pline;
        }

        public static Dictionary<ObjectId, string> GetSampleLineLabelStyles()
        {
            Dictionary<ObjectId, string> result = new Dictionary<ObjectId, string>();
            The.Civildoc.Use(civildoc =>
            The.Document.Use(doc => doc.TransactionManager
            .TopTransaction.Use(ta =>
            {
                // The result maps the id of every sample line label style in the document to its
                // name, and it is empty when the document has none.
                foreach (ObjectId id in civildoc.Styles.LabelStyles.SampleLineLabelStyles.LabelStyles)
                {
                    result.Add(id, ((LabelStyle)id.GetObject(OpenMode.ForRead)).Name);
                }
            })));

            return result;
        }

        public static ObjectId SelectBandLabelGroup()
        {
            ObjectId selectedgroup = ObjectId.Null;

            The.Document.Use(doc =>
            {
                Autodesk.AutoCAD.EditorInput.Editor editor = doc.Editor;
                if (editor == null)
                {
                    return;
                }

                doc.TransactionManager.TopTransaction.Use(ta =>
                {
                    try
                    {
                        // A nested-entity prompt lets the user pick the label group as drawn
                        // inside its parent object, not only top-level entities.
                        Autodesk.AutoCAD.EditorInput.PromptNestedEntityOptions promptoptions =
                            new Autodesk.AutoCAD.EditorInput.PromptNestedEntityOptions("\n" + Properties.Resources.SelectSectionLabelGroup + " :");
                        Autodesk.AutoCAD.EditorInput.PromptEntityResult pr = editor.GetNestedEntity(promptoptions);
                        // Cancel or any other non-OK status reports the cancellation and leaves
                        // the result as ObjectId.Null.
                        if (pr.Status != Autodesk.AutoCAD.EditorInput.PromptStatus.OK)
                        {
                            editor.WriteMessage("\n" + Properties.Resources.CommandCancelled);
                            return;
                        }

                        if (ta.GetObject(pr.ObjectId, OpenMode.ForRead) is SectionalDataBandLabelGroup)
                        {
                            selectedgroup = pr.ObjectId;
                        }
                        else
                        {
                            // A pick of any other type shows a message box and still returns
                            // ObjectId.Null.
                            System.Windows.MessageBox.Show(Properties.Resources.NotSectionLabelGroup);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Exceptions are written to the command line rather than rethrown, so the
                        // caller again sees ObjectId.Null.
                        editor.WriteMessage("\nError: " + ex.Message);
                    }
                });
            });

            return selectedgroup;
        }


        public static ObjectId SelectSampleLineGroup(ObjectId alignmentId)
        {
            ObjectId selectedgroup = ObjectId.Null;

            The.Document.Use(doc =>
            {
                Autodesk.AutoCAD.EditorInput.Editor editor = doc.Editor;
                if (editor == null)
                {
                    return;
                }

                Autodesk.AutoCAD.EditorInput.PromptEntityOptions promptoptions =
                new Autodesk.AutoCAD.EditorInput.PromptEntityOptions("\n" + Properties.Resources.SelectSampleOrSampleLable + " :");
                // The entity prompt runs before the transaction is entered; the picked id is
                // resolved inside it.
                Autodesk.AutoCAD.EditorInput.PromptEntityResult per = editor.GetEntity(promptoptions);

                doc.TransactionManager.TopTransaction.Use(ta =>
                {
                    try
                    {
                        var currentEntity = ta.GetObject(per.ObjectId, OpenMode.ForRead);
                        // A sample line gives its own group directly. A sample line label group is
                        // mapped through GetSampleLineGroupFromLabelGroup with alignmentId, and
                        // any other type leaves the result Null.
                        if (currentEntity is SampleLine samplel)
                        {
                            selectedgroup = samplel.GroupId;
                        }
                        else if (currentEntity is SampleLineLabelGroup)
                        {
                            selectedgroup = GetSampleLineGroupFromLabelGroup(alignmentId, per.ObjectId);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        editor.WriteMessage("\nError: " + ex.Message);
                    }
                });
            });

            return selectedgroup;
        }
    }
}
