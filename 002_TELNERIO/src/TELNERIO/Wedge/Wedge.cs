/*
 * Exposes the wedge-label features as AutoCAD commands and ribbon buttons. Each command runs its
 * work through the current document's HandleException, building a new CreateWedge object or
 * calling static ChangeWedge code, so commands share no state. Initialize constructs DocEvents1
 * after the base set-up, and Terminate passes the active document to DocEvents1.SubscribeToDoc.
 */
using System.Windows.Controls;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using TELNERIO.Wedge.Resources;
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.UI.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace TELNERIO.Wedge
{
    public class Wedge : AutoCADAddin
    {
        /// <summary>
        /// Set by the constructor, so it holds the most recently constructed add-in object.
        /// </summary>
        public static Wedge Instance;

        public Wedge() : base(typeof(Wedge)) => Instance = this;

        public override void Initialize()
        {
            base.Initialize();
            // The DocEvents1 object is not kept in any field here; only its constructor runs.
            new DocEvents1();
        }

        public override void Terminate() => DocEvents1.SubscribeToDoc(AcApp.DocumentManager.CurrentDocument);

        #region Commands

        /// <summary>
        /// Keil and InsertWedge both call CreateWedges and differ only in the flag: true here,
        /// false for the insert command.
        /// </summary>
        [RibbonButtonFromResource(typeof(RibbonResources), TextKey = nameof(RibbonResources.CreateText), ToolTipKey = nameof(RibbonResources.CreateTooltip), LargeImageKey = "Querneigungskeile_erstellen_32_dunkel", InSlideOut = false)]
        [CommandMethod("SuperelevationLabels")]
        public void Keil()
        {
            // A fresh CreateWedge is built on every run, so nothing carries over between command
            // invocations.
            AcApp.DocumentManager.CurrentDocument.HandleException(() =>
                new CreateWedge().CreateWedges(true));
        }

        [RibbonButtonFromResource(typeof(RibbonResources), TextKey = nameof(RibbonResources.InsertText), ToolTipKey = nameof(RibbonResources.InsertTooltip), LargeImageKey = "Querneigungskeile_einfuegen_32_dunkel", InSlideOut = false)]
        [CommandMethod("SuperelevationLabelsInsert")]
        public void InsertWedge()
        {
            AcApp.DocumentManager.CurrentDocument.HandleException(() =>
                new CreateWedge().CreateWedges(false));
        }

        /// <summary>
        /// The settings, refresh and delete buttons use a small image and go in the panel's
        /// slide-out, unlike the two large create and insert buttons.
        /// </summary>
        [RibbonButtonFromResource(typeof(RibbonResources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = nameof(RibbonResources.SettingsText), SmallImageKey = "Querneigungskeile_einstellungen_16_dunkel", InSlideOut = true)]
        [CommandMethod("SuperelevationLabelsDialog")]
        public void ChangeWedgeDialog()
        {
            AcApp.DocumentManager.CurrentDocument.HandleException(() =>
                new CreateWedge().DialogWedge());
        }

        [RibbonButtonFromResource(typeof(RibbonResources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = nameof(RibbonResources.RefreshText), ToolTipKey = nameof(RibbonResources.RefreshTooltip), SmallImageKey = "Querneigungskeile_aktualisieren_16_dunkel", InSlideOut = true)]
        [CommandMethod("SuperelevationLabelsUpdate")]
        public void UpdateWedge()
        {
            AcApp.DocumentManager.CurrentDocument.HandleException(() =>
                new CreateWedge().ChangeWedge());
        }

        [RibbonButtonFromResource(typeof(RibbonResources), Size = RibbonItemSize.Standard, Orientation = Orientation.Horizontal, TextKey = nameof(RibbonResources.DeleteText), ToolTipKey = nameof(RibbonResources.DeleteTooltip), SmallImageKey = "Querneigungskeile_loeschen_16_dunkel", InSlideOut = true)]
        [CommandMethod("SuperelevationLabelsDelete")]
        public void DeleteWedge()
        {
            AcApp.DocumentManager.CurrentDocument.HandleException(() =>
                new CreateWedge().DeleteWedges());
        }

        #endregion

        /// <summary>
        /// This command has no ribbon button.
        /// </summary>
        [CommandMethod("ALLATTRIBUTECHANGE")]
        public void AllAttributeChange()
        {
            // Unlike the other commands, this calls a static method on ChangeWedge and creates no
            // CreateWedge object.
            AcApp.DocumentManager.CurrentDocument.HandleException(() =>
                ChangeWedge.ChangeWedgeHeight());
        }
    }
}
