/*
 * Runs the whole create-or-replace workflow for a central island in the active Civil 3D drawing,
 * all inside the constructor. It first requires at least one alignment and one corridor. It then
 * builds a SettingsData, which also carries the island to replace when create is false, and shows
 * the modal dialog. After confirmation it validates the corridor, road section and type
 * combination, deletes any old island, and hands off to CentralIslandStraight or
 * CentralIslandOval, which are given this instance once SettingsData is filled.
 */
using System;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;

namespace CentralIsland
{
    public class CreateCentralIsland
    {
        /// <summary>
        /// Assigned on each run that passes the drawing checks; it stays null when the constructor
        /// returns earlier.
        /// </summary>
        public SettingsData SettingsData { get; set; }

        /// <summary>
        /// At most one of the two builders is set per run, chosen by SettingsData.Gerade; the other
        /// stays null.
        /// </summary>
        public CentralIslandOval _createcentralislandoval;
        public CentralIslandStraight _createcentralislandstraight;

        /// <summary>
        /// create true builds a new island; false first asks DeleteIsland for the existing island
        /// to replace. With no active document the constructor returns silently.
        /// </summary>
        public CreateCentralIsland(bool create = true)
        {
            if (Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument == null)
            {
                return;
            }

            // Both checks clear the same flag, so a missing corridor shows the same message as
            // missing alignments.
            var check = true;
            if (Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetAlignmentIds() == null || Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.GetAlignmentIds().Count <= 0) // Pruefung auf Achsenvorhandensein in der Zeichnung
            {
                check = false;
            } //fehlerbehandlung
            if (Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.CorridorCollection == null || Autodesk.Civil.ApplicationServices.CivilApplication.ActiveDocument.CorridorCollection.Count <= 0) // Pruefung auf Körperproifl in der Zeichnung
            {
                check = false;
            } //fehlerbehandlung
            if (!check)
            {
                System.Windows.Forms.MessageBox.Show(Properties.Resources.KeineAchsen);
                return;
            }

            var oldEntity = ObjectId.Null;
            DeleteIsland deleteIsland = null;

            if (!create)
            {
                deleteIsland = new DeleteIsland();
                oldEntity = deleteIsland.DeleteObject;
            }
            SettingsData = new SettingsData(this, oldEntity);
            // ShowModalWindow returns a nullable bool; only true continues, so closing or
            // cancelling the dialog changes nothing.
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(new CenterIslandDialog(SettingsData)) == true)
            {
                // An empty name and the placeholder entry both count as no corridor chosen.
                if (SettingsData.CorridorName.Length <= 0 || SettingsData.CorridorName.Equals(Properties.Resources.keinProfilkoerper))
                {
                    MessageBox.Show(Properties.Resources.keinenCorridor);
                    return;
                }
                if (!SettingsData.GetTELNERIOEntity())
                {
                    MessageBox.Show(Properties.Resources.Strassenabschnitt);
                    return;
                }
                SettingsData.SettingProperties();

                // Forcing the straight length to equal the island length means the length check
                // below cannot reject this widening type.
                if (SettingsData.AufweitungsTyp.Equals(AufweitungsTyp.BogenGeradeBogen))
                {
                    SettingsData.LaengeGeradestrasse = SettingsData.InsellaengeGerade; // Gerade Laenge = Insellaenge
                }

                // An arc-straight-arc island end with arc-arc widening is rejected before the old
                // island is deleted.
                if (SettingsData.InselEndeForm.Equals(InselendeForm.BogenGeradeBogen))
                {
                    if (SettingsData.AufweitungsTyp.Equals(AufweitungsTyp.BogenBogen))
                    {
                        MessageBox.Show(Properties.Resources.Typenkonstellation);
                        return;
                    }
                }

                // Example: a straight road of 20 with an island length of 30 is rejected before
                // anything is deleted.
                if (SettingsData.Gerade && SettingsData.LaengeGeradestrasse < SettingsData.InsellaengeGerade)
                {
                    MessageBox.Show(Properties.Resources.keineErzeugung);
                    return;
                }

                // The old island is deleted only after the dialog is confirmed and all checks
                // pass, so cancelling or failing a check leaves it in place. deleteIsland is
                // non-null here because oldEntity is only set when create is false.
                if (!oldEntity.IsNull)
                {
                    deleteIsland.DeleteEntities();
                }

                SettingsData.GetObjectId();

                if (SettingsData.Gerade)
                {
                    _createcentralislandstraight = new CentralIslandStraight(this);
                    _createcentralislandstraight.GoWork();
                }
                else
                {
                    _createcentralislandoval = new CentralIslandOval(this);
                    _createcentralislandoval.GoWork();
                }
            }
        }
    }
}
