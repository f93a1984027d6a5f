/*
 * Reads Civil 3D style, surface and assembly collections of the active drawing into dictionaries
 * that map each ObjectId to its name, and erases a given entity. Each reader starts a transaction
 * on the active document's database, opens every object read-only, and disposes the transaction
 * without committing, since nothing is changed. The five style readers share one pattern: a single
 * try wraps the whole loop, so a failure stops the loop and returns only the names gathered so
 * far, re-sorted by name. AllSurfaces instead skips a failing item, and getAssemblies lets errors
 * reach the caller.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.ApplicationServices;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Civil;

namespace ModifyPressurePipeNetwork.Helpers
{
    public partial class CivilHelper
    {
        /// <summary>
        /// Lists profile label set styles as ObjectId to name.
        /// </summary>
        public static Dictionary<ObjectId, string> getProfileLabelSetStyles()
        {
            Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            CivilDocument civilDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            // The transaction is never committed; disposing it aborts, which loses nothing because
            // objects are only read.
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (ObjectId labelStyleId in civilDocument.Styles.LabelSetStyles.ProfileLabelSetStyles)
                    {
                        ProfileLabelSetStyle objProfileLabelSetStyles = (ProfileLabelSetStyle)ta.GetObject(labelStyleId, OpenMode.ForRead);
                        Names.Add(labelStyleId, objProfileLabelSetStyles.Name);
                    }
                }
                catch
                {
                }
            }
            // OrderBy with the default string comparer refills a new dictionary in ascending name
            // order, so "Standard", "Basic", "All Labels" come out as "All Labels", "Basic",
            // "Standard".
            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Lists code set styles, following the same read, catch and sort steps as
        /// getProfileLabelSetStyles.
        /// </summary>
        public static Dictionary<ObjectId, string> getCodeSetStyles()
        {
            Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            CivilDocument civilDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (ObjectId labelStyleId in civilDocument.Styles.CodeSetStyles)
                    {
                        CodeSetStyle objCodeSetStyles = (CodeSetStyle)ta.GetObject(labelStyleId, OpenMode.ForRead);
                        Names.Add(labelStyleId, objCodeSetStyles.Name);
                    }
                }
                catch
                {
                }
            }
            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Lists alignment styles in the same way.
        /// </summary>
        public static Dictionary<ObjectId, string> getAlignmentStyles()
        {
            Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            CivilDocument civilDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (ObjectId labelStyleId in civilDocument.Styles.AlignmentStyles)
                    {
                        // The cast throws InvalidCastException for any other object type, and the
                        // catch turns that into an early end of the list.
                        AlignmentStyle objAlignmentStyle = (AlignmentStyle)ta.GetObject(labelStyleId, OpenMode.ForRead);
                        Names.Add(labelStyleId, objAlignmentStyle.Name);
                    }
                }
                catch
                {
                }
            }
            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        /// <summary>
        /// Lists alignment label set styles in the same way.
        /// </summary>
        public static Dictionary<ObjectId, string> getAlignmentLabelSetStyles()
        {
            Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            CivilDocument civilDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (ObjectId labelStyleId in civilDocument.Styles.LabelSetStyles.AlignmentLabelSetStyles)
                    {
                        AlignmentLabelSetStyle objAlignmentLabelSetStyle = (AlignmentLabelSetStyle)ta.GetObject(labelStyleId, OpenMode.ForRead);
                        Names.Add(labelStyleId, objAlignmentLabelSetStyle.Name);
                    }
                }
                catch
                {
                }
            }
            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

      /// <summary>
      /// Lists profile styles in the same way.
      /// </summary>
      public static Dictionary<ObjectId, string> getProfileStyles()
        {
            Dictionary<ObjectId, string> Names = new Dictionary<ObjectId, string>();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            CivilDocument civilDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (ObjectId labelStyleId in civilDocument.Styles.ProfileStyles)
                    {
                        ProfileStyle objProfileStyle = (ProfileStyle)ta.GetObject(labelStyleId, OpenMode.ForRead);
                        Names.Add(labelStyleId, objProfileStyle.Name);
                    }
                }
                catch
                {
                }
            }
            return Names.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }

        public static Dictionary<ObjectId,string> AllSurfaces(){
            Dictionary<ObjectId,string> Surfaces = new Dictionary<ObjectId, string>();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                // Surface ids are read from CivilApplication.ActiveDocument rather than from a
                // document passed in.
                foreach (var surfaceID in Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetSurfaceIds())
                {
                    try
                    {
                        // ObjectId.GetObject uses the top transaction, here ta. An id that is not
                        // a Surface yields null, and the exception on Name is caught, so that
                        // surface is simply left out.
                        var surface = surfaceID.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Surface;
                        Surfaces.Add(surfaceID, surface.Name);
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            // Unlike the style readers, the result keeps collection order and is not sorted.
            return Surfaces;
        }

        public static void deleteHighlightsAlignment(ObjectId id) {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            using (var ta = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // Any failure opening or erasing, such as an id that is null, already erased
                    // or not an Entity, is swallowed, and the method returns with no sign of it.
                    Autodesk.AutoCAD.DatabaseServices.Entity ent = (Autodesk.AutoCAD.DatabaseServices.Entity)ta.GetObject(id, OpenMode.ForWrite);
                    ent.Erase();
                    ent.Dispose();
                }
                catch
                {
                }
                // Commit runs even after a caught failure, and it is what makes a successful Erase
                // persist.
                ta.Commit();
            }
        }

        public static Dictionary<ObjectId, string> getAssemblies()
        {
            Dictionary<ObjectId, string> Assemblies = new Dictionary<ObjectId, string>();
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            CivilDocument civilDocument = Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument;
            using (Transaction ta = doc.Database.TransactionManager.StartTransaction())
            {                
                // There is no try here, so a failed open or cast reaches the caller, and the using
                // block aborts the transaction.
                foreach (ObjectId assemblyId in civilDocument.AssemblyCollection)
                {
                    Assembly obj = (Assembly)ta.GetObject(assemblyId, OpenMode.ForRead);
                    Assemblies.Add(assemblyId, obj.Name);
                }
            }
            // Sorted by assembly name, like the style readers.
            return Assemblies.OrderBy(kvp => kvp.Value).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }
    }
}
