/*
 * Sets the description text and the visibility strings of every row in StructureList according to
 * the dialog mode. Profiles mode only adjusts visibility. Hoehe mode labels the first row, the
 * second row and all later rows. The other modes compare each branch's pipe invert level with the
 * sump level of the last non-branch row.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using TELNERIO.ModifyPipeNetwork.Properties;

    using System;

    #endregion

    public partial class NetWorkData
    {
        /// <summary>
        /// Sets the description.
        /// </summary>
        public void SetDescription()
        {
            // An empty list has nothing to label.
            if (this.StructureList.Count <= 0)
            {
                return;
            }

            if (this.ModifyDialogType.Equals(ModifyDialogType.Profiles))
            {
                foreach (StructureData item in this.StructureList)
                {
                    item.VisibleSohlhoehe = "Visible";
                    item.DimVisible = "Visible";
                }

                // The first row hides its sump level and the last row hides its dimension.
                this.StructureList[0].VisibleSohlhoehe = "Collapsed";
                this.StructureList[this.StructureList.Count - 1].DimVisible = "Collapsed";
            }
            else
            {
                if (this.ModifyDialogType.Equals(ModifyDialogType.Hoehe))
                {
                    // In Hoehe mode rows are labelled by position: the first row, the second row,
                    // and every row after them.
                    this.StructureList[0].Description = Resources.vonSchacht;
                    this.StructureList[0].DimVisible = "Visible";
                    this.StructureList[0].VisibleSchacht = "Collapsed";
                    if (this.StructureList.Count > 1)
                    {
                        this.StructureList[1].Description = Resources.aktuellerSchacht;
                        this.StructureList[1].DimVisible = "Collapsed";
                        this.StructureList[1].VisibleSchacht = "Visible";
                    }

                    if (this.StructureList.Count > 2)
                    {
                        for (int i = 2; i < this.StructureList.Count; i++)
                        {
                            StructureData item = this.StructureList[i];
                            item.Description = Resources.ausgehend;
                            item.VisibleSchacht = "Collapsed";
                        }
                    }
                }
                else
                {
                    // lasth holds the Sohlhoehe of the most recent non-branch row; branch rows are
                    // compared against it.
                    double lasth = this.StructureList[0].Sohlhoehe;
                    this.StructureList[0].Description = Resources.Ausgangsschacht;
                    this.StructureList[0].VisibleSohlhoehe = "Visible";

                    for (int i = 1; i < this.StructureList.Count; i++)
                    {
                        StructureData item = this.StructureList[i];
                        item.Description = string.Empty;
                        item.VisibleSohlhoehe = "Visible";
                        if (item.IsAbzweig)
                        {
                            item.Description = Resources.Abzweig;

                            // A tolerance of 0.001 absorbs rounding. For example, with lasth at
                            // 100.000 a branch whose SohlhoehePipe is 99.998 gives 99.999, which
                            // is below 100.000, so it is flagged; a value of 99.9995 gives
                            // 100.0005 and is not flagged.
                            if (item.SohlhoehePipe + 0.001 < lasth)
                            {
                                item.Description = Resources.Abzweig + ", " + Resources.Sohlhoehekleiner;
                            }

                            item.VisibleSohlhoehe = "Collapsed";
                        }
                        else
                        {
                            // Only non-branch rows move the reference level forward.
                            lasth = item.Sohlhoehe;
                        }

                        if (this.ModifyDialogType.Equals(ModifyDialogType.Material))
                        {
                            // A row whose catalogs offer at most one structure material and one
                            // dimension is marked Nullschacht, and its structure cannot be
                            // changed.
                            if (item.Material != null && item.Materials_Schacht.Count <= 1
                                                      && item.Dimensions_Schacht.Count <= 1)
                            {
                                item.Description = Resources.Nullschacht;
                                item.DimVisible = "Collapsed";
                                item.VisibleSchacht = "Collapsed";
                                item.Change_Schacht = false;
                            }
                        }

                        if (this.ModifyDialogType.Equals(ModifyDialogType.Gefaelle))
                        {
                            // For a non-branch row lasth was just set to its own Sohlhoehe, so
                            // this compares the row's sump with its own pipe level; for a branch
                            // row it compares with the last main row. The text here replaces any
                            // description set above.
                            if (lasth > item.SohlhoehePipe + 0.001)
                            {
                                string text = Resources.Sohlhoehekleiner;
                                if (item.IsAbzweig)
                                {
                                    item.Description = Resources.Abzweig + ": " + text;
                                }
                                else
                                {
                                    item.Description = text;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
