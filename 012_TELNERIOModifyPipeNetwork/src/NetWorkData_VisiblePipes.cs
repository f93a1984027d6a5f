/*
 * Chooses the start and end structures and rebuilds the rows between them. ReadStructures clears
 * both row collections, checks the two structures against the selected network and area, reads the
 * rows, refills the snapshot and restores the AlleAendern and AlleDatenGesammelt flags it switched
 * off. SetNearestStructure orders a picked pipe's structures by their distance to the pick point,
 * and GetSettingsName builds a key from the current choices.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.Civil.DatabaseServices;

    using AutoCAD.Extensions.Geometry;

    using TELNERIO.ModifyPipeNetwork.Helpers;
    using TELNERIO.ModifyPipeNetwork.Properties;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    public partial class NetWorkData
    {
        /// <summary>
        /// Pickstructures the specified is start end.
        /// </summary>
        /// <param name="IsStartEnd">if set to <c>true</c> [is start end].</param>
        public void PickStructure(bool IsStartEnd)
        {
            // With true the drawing is asked with true first, and with false only when Endschacht
            // is still empty afterwards; with false it is asked only with false.
            if (IsStartEnd)
            {
                this.PickStructureFromDrawing(true);
                if (this.Endschacht == string.Empty)
                {
                    this.PickStructureFromDrawing(false);
                }
            }
            else
            {
                this.PickStructureFromDrawing(false);
            }
        }

        public void ReadStructures()
        {
            // Hoehe mode builds its rows elsewhere, through GetHeightList.
            if (this.ModifyDialogType == ModifyDialogType.Hoehe)
            {
                return;
            }

            // The rows are cleared before the check, so invalid structures leave both collections
            // empty.
            this.StructureList.Clear();
            this.Save_StructureList.Clear();
            if (!NetworkHelper.IsValidStructure(this.StartStructureId.GetValueOrDefault().Key, this.SelectedNetworkId.Key, this.SelectedArea)
                || !NetworkHelper.IsValidStructure(this.EndStructureId.GetValueOrDefault().Key, this.SelectedNetworkId.Key, this.SelectedArea))
            {
                return;
            }
            // Both flags are switched off while reading and restored to their earlier values at
            // the end.
            bool isalle = this.AlleAendern;
            this.AlleAendern = false;
            this.TextGefaelleSteigung = Resources.Gefaelle_Text;
            // In Gefaelle mode, with start and end set, this assignment runs the setter's own
            // rebuild from end to start before the reads below.
            this.RichtungGefaelle = true;
            bool isalldatasetset = this.AlleDatenGesammelt;
            this.AlleDatenGesammelt = false;
            if (this.StartStructureId != null && this.EndStructureId != null)
            {
                // When the first read returns true, the same read runs again with start and end
                // swapped.
                if (this.ReadAllStructuresBetweenStartAndEnd(
                    this.StartStructureId.GetValueOrDefault().Key,
                    this.EndStructureId.GetValueOrDefault().Key))
                {
                    this.ReadAllStructuresBetweenStartAndEnd(
                        this.EndStructureId.GetValueOrDefault().Key,
                        this.StartStructureId.GetValueOrDefault().Key);
                }

                if (this.ModifyDialogType == ModifyDialogType.Deckel)
                {
                    this.GetPipeList();
                }

                // The snapshot is cleared again so it holds copies of exactly the rows read here.
                this.Save_StructureList.Clear();
                for (int i = 0; i <= this.StructureList.Count - 1; i++)
                {
                    this.Save_StructureList.Add(this.StructureList[i].Copy());
                }

                if (this.StructureList.Count > 1)
                {
                    this.TextGefaelleSteigung = Resources.Gefaellein + this.StructureList[1].Slopeunit;
                }
            }

            this.AlleAendern = isalle;
            this.AlleDatenGesammelt = isalldatasetset;
        }

        /// <summary>
        /// Sets the nearest structure.
        /// </summary>
        /// <param name="pipe">The pipe.</param>
        /// <param name="pickpoint">The pickpoint.</param>
        public void SetNearestStructure(Pipe pipe, Point3d pickpoint)
        {
            // Both ends of the pipe need a structure, otherwise nothing changes.
            if (pipe.StartStructureId.IsNull || pipe.EndStructureId.IsNull)
            {
                return;
            }

            // ObjectId.GetObject uses the top transaction, so one must be open.
            Structure startStructure = (Structure)pipe.StartStructureId.GetObject(OpenMode.ForRead);
            Structure endStructure = (Structure)pipe.EndStructureId.GetObject(OpenMode.ForRead);

            // Each assignment reruns ReadStructures. A structure missing from AllStructures gives
            // a default pair rather than null.
            this.StartStructureId =
                this.AllStructures.FirstOrDefault(n => n.Key == pipe.StartStructureId);
            this.EndStructureId = this.AllStructures.FirstOrDefault(n => n.Key == pipe.EndStructureId);

            // The structure nearer the pick becomes the start. For example, a pick 2 units from
            // the end structure and 8 from the start structure swaps the two, which reruns
            // ReadStructures twice more.
            if (endStructure.Location.Distance2dTo(pickpoint) < startStructure.Location.Distance2dTo(pickpoint))
            {
                KeyValuePair<ObjectId, string>? x = this.EndStructureId;
                this.EndStructureId = this.StartStructureId;
                this.StartStructureId = x;
            }
        }

        /// <summary>
        /// Creates the name.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetSettingsName()
        {
            // Joins the non-empty parts with hyphens. For example, start S1, end S5 and both
            // options on give "S1-S5-Branch-Connection"; with nothing set the result is empty.
            List<string> name = new List<string>();
            if (!string.IsNullOrEmpty(this.StartStructureId?.Value))
            {
                name.Add(this.StartStructureId?.Value);
            }

            if (!string.IsNullOrEmpty(this.EndStructureId?.Value))
            {
                name.Add(this.EndStructureId?.Value);
            }

            if (this.Abzweigeeinbeziehen)
            {
                name.Add("Branch");
            }

            if (this.Anschlussnetzeinbeziehen)
            {
                name.Add("Connection");
            }

            return string.Join("-", name);
        }

        /// <summary>
        /// Structures the list for height.
        /// </summary>
        public void StructureListForHeight()
        {
            // Replaces the snapshot with fresh copies of the current rows.
            this.Save_StructureList.Clear();
            for (int i = 0; i <= this.StructureList.Count - 1; i++)
            {
                this.Save_StructureList.Add(this.StructureList[i].Copy());
            }
        }
    }
}
