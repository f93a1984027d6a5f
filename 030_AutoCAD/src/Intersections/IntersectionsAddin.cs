/*
 * Adds AutoCAD commands, each with a ribbon button, that create, edit or delete widening, small
 * drop and big drop geometry at an intersection. The static constructor registers per-document
 * factories for two link managers. The create command uses them to link a new drop to its
 * intersection when dynamic linking is chosen. Create and edit both let IntersectionDialog fill an
 * IntersectionSettings object, then run IsPassTest as a dry run on a copy. Only if that passes do
 * they build widening, small drop and big drop, in that order.
 */
using System;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Intersections.Model.Common;
using Intersections.Model.Linking;
using Intersections.Model.Settings;
using Intersections.Properties;
using Intersections.UI;
using AutoCAD.Extensions.Runtime;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;

namespace Intersections
{
    /// <summary>
    /// The single live add-in is published through Instance, which the document handler factories
    /// read.
    /// </summary>
    public class IntersectionsAddin : AutoCADAddin
    {
        static IntersectionsAddin()
        {
            // Instance?.Logger is read inside the lambdas, so the logger is taken when a factory
            // runs, not at registration; if no instance exists then, null is passed.
            DocumentEventHandlers.Register<LinkManagerSmallDrop>(doc => new LinkManagerSmallDrop(doc, Instance?.Logger));
            DocumentEventHandlers.Register<LinkManagerBigDrop>(doc => new LinkManagerBigDrop(doc, Instance?.Logger));
        }

        public IntersectionsAddin() : base(typeof(IntersectionsAddin))
        {
            // Sets the static Instance that the factories registered in the static constructor
            // depend on.
            Instance = this;
        }

        public static IntersectionsAddin Instance { get; private set; }

        [CommandMethod("CreateDropsAndTriangle")]
        [RibbonButtonFromResource(typeof(Resources), TextKey = "Create", ToolTipKey = "Create DropsAndTriangle", Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, SmallImageKey = "Dreiecksinsel_erzeugen_16")]
        public void CreateDropsAndTriangle()
        {
            Document actualDocument = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument;
            // Both managers are fetched for the current document before the dialog, so they are
            // ready if linking is needed.
            var linkManagerSmallDrop = DocumentEventHandlers.Get<LinkManagerSmallDrop>(actualDocument);
            var linkManagerBigDrop = DocumentEventHandlers.Get<LinkManagerBigDrop>(actualDocument);

            // A fresh settings object, which the dialog fills in; IsPassTest reads it only after
            // the dialog is confirmed.
            IntersectionSettings newSettings = new IntersectionSettings();
            // ShowModalWindow returns a nullable bool, so a null result counts as cancel, and the
            // && means IsPassTest runs only after OK.
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new IntersectionDialog(newSettings, this)) == true && IsPassTest(newSettings))
            {
                try
                {
                    if (newSettings.IsAddWidening == true)
                    {
                        new Widening(newSettings).AddWidening();
                        // The intersection is updated right after widening, before the drops are
                        // built, so they see the widened state.
                        CivilHelper.UpdateIntersection((ObjectId)newSettings.IntersectionID);
                    }

                    if (newSettings.IsAddSmallDrop == true)
                    {
                        // true with ObjectId.Null selects create mode with no earlier drop; a null
                        // id means nothing was made, and then nothing is linked.
                        ObjectId newDrop = new SmallDrop(newSettings).CreateDrop(true, ObjectId.Null);
                        if (!newDrop.IsNull && newSettings.IsDynamicLink)
                        {
                            linkManagerSmallDrop.Link((ObjectId)newSettings.IntersectionID, newDrop);
                        }
                    }

                    if (newSettings.IsAddBigDrop == true)
                    {
                        // A big drop yields a pair of ids; only Item1 is linked, and a null tuple
                        // skips linking.
                        Tuple<ObjectId, ObjectId> newDrop = new BigDrop(newSettings).CreateDrop(true, ObjectId.Null);
                        if (newDrop != null)
                        {
                            if (!newDrop.Item1.IsNull && newSettings.IsDynamicLink)
                            {
                                linkManagerBigDrop.Link((ObjectId)newSettings.IntersectionID, newDrop.Item1);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Through the using alias only Autodesk.AutoCAD.Runtime.Exception is caught
                    // here; other exception types pass on to the caller.
                    MessageBox.Show(ex.Message, "MAIN", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        [CommandMethod("EditDropsAndTriangle")]
        [RibbonButtonFromResource(typeof(Resources), TextKey = "Edit", ToolTipKey = "Edit DropsAndTriangle", Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, SmallImageKey = "Dreiecksinsel_aktualisieren_16")]
        public void EditDropsAndTriangle()
        {
            // A null result ends the command with no dialog.
            IntersectionSettings settings = CivilHelper.PickDropOrTriangle();
            if (settings != null)
            {
                if (Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new IntersectionDialog(settings, this)) == true && IsPassTest(settings))
                {
                    try
                    {
                        if (settings.IsAddWidening == true)
                        {
                            new Widening(settings).AddWidening();
                            CivilHelper.UpdateIntersection((ObjectId)settings.IntersectionID);
                        }
                        if (settings.IsAddSmallDrop == true)
                        {
                            // false plus OldDropID puts CreateDrop in edit mode for the picked
                            // drop; edits do no linking.
                            new SmallDrop(settings).CreateDrop(false, settings.OldDropID);
                        }
                        if (settings.IsAddBigDrop == true)
                        {
                            new BigDrop(settings).CreateDrop(false, settings.OldDropID);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "MAIN", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        [CommandMethod("DeleteDropsAndTriangle")]
        [RibbonButtonFromResource(typeof(Resources), TextKey = "Delete", ToolTipKey = "Delete DropsAndTriangle", Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = System.Windows.Controls.Orientation.Horizontal, SmallImageKey = "Dreiecksinsel_loeschen_16")]
        public void DeleteDropsAndTriangle()
        {
            try
            {
                // DeleteAllDrops runs only on an explicit Yes.
                if (MessageBox.Show(Resources.MessageDelete, "Delete Drops & Triangle", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                {
                    DropHelper.DeleteAllDrops();
                }
            }
            catch (System.Exception ex)
            {
                // This catch takes System.Exception, so any failure of the delete is shown rather
                // than passed on.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Test, ob die Einstellungen ausreichend sind zum Erzeugen der gewünschten Geometrien.
        /// </summary>
        /// <param name="_ActualSettings">Die einzupflegenden Einstellungen.</param>
        /// <returns>True, wenn Test bestanden wurde, anderenfalls False.</returns>
        private bool IsPassTest(IntersectionSettings _ActualSettings)
        {
            // Starts as passed. Each failed check sets it to false but does not stop the others,
            // so every problem gets its own message box.
            bool result = true;

            // The checks work on a clone whose alignments are cloned too, so the trial widening
            // below changes copies, not the alignments the real commands use.
            IntersectionSettings actualSettings = (IntersectionSettings)_ActualSettings.Clone();
            actualSettings.CloneAlignments();


            // Prüfung, ob Bordline ausgewählt wurde
            if (actualSettings.CurbAlignmentID.IsNull)
            {
                MessageBox.Show(Resources.CurbAlignmentNotSelected, Resources.CurbAlignment, MessageBoxButton.OK, MessageBoxImage.Error);
                result = false;
            }

            // Prüfung, ob aktuelle Straßenausgestaltung die Erstellung vom Verbreiterungsstreifen ermöglicht
            if (actualSettings.IsAddWidening == true)
            {
                try
                {
                    // Widening is tested by really drawing it on the copy; any exception, of
                    // whatever type, counts as a failed check.
                    new Widening(actualSettings).AddWidening();
                }
                catch
                {
                    MessageBox.Show(Resources.FailToDraw + Resources.Wide, Resources.Wide, MessageBoxButton.OK, MessageBoxImage.Error);
                    result = false;
                }
            }

            // Prüfung, ob aktuelle Einstellungen die Erstellung von kleiner Tropfeninsel ermöglicht 
            if (actualSettings.IsAddSmallDrop == true)
            {
                // Unlike widening, the drops are checked by a test method, not by drawing them.
                if (!new SmallDrop(actualSettings).IsPossibleToCreateSmallDrop())
                {
                    MessageBox.Show(Resources.FailToDraw + Resources.SmallDrop, Resources.SmallDrop, MessageBoxButton.OK, MessageBoxImage.Error);
                    result = false;
                }
            }

            // Prüfung, ob aktuelle Einstellungen die Erstellung von großer Tropfeninsel ermöglicht 
            if (actualSettings.IsAddBigDrop == true)
            {
                if (!new BigDrop(actualSettings).IsPossibleToCreateBigDrop())
                {
                    MessageBox.Show(Resources.FailToDraw + Resources.BigDrop, Resources.BigDrop, MessageBoxButton.OK, MessageBoxImage.Error);
                    result = false;
                }
            }

            // Removes the cloned alignments made at the start once all checks are done.
            actualSettings.DeleteClonedAlignments();

            return result;
        }
    }
}
