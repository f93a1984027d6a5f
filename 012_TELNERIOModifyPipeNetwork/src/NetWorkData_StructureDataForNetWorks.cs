/*
 * Navigates StructureList while skipping branch rows, and spreads a catalog, material or dimension
 * choice from one structure's row to other rows.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using System;

    #endregion

    public partial class NetWorkData
    {
        /// <summary>
        /// Getnexstructure.
        /// </summary>
        /// <param name="idata">The idata.</param>
        /// <returns>StructureData.</returns>
        public StructureData NextStructure(int idata)
        {
            // Returns the first non-branch row after idata, or null when idata is the last index
            // or only branch rows follow. For example, with rows [S0, B1 (branch), S2],
            // NextStructure(0) returns S2.
            if (idata < this.StructureList.Count - 1)
            {
                for (int i = idata + 1; i < this.StructureList.Count; i++)
                {
                    StructureData data = this.StructureList[i];
                    if (!data.IsAbzweig)
                    {
                        return data;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Getprevstructure.
        /// </summary>
        /// <param name="idata">The idata.</param>
        /// <returns>StructureData.</returns>
        public StructureData PreStructure(int idata)
        {
            // Searches backwards for the nearest non-branch row; idata 0 or only branch rows
            // before it give null.
            if (idata > 0)
            {
                for (int i = idata - 1; i >= 0; i--)
                {
                    StructureData data = this.StructureList[i];
                    if (!data.IsAbzweig)
                    {
                        return data;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The dimension of a pipe changed.
        /// </summary>
        /// <param name="structurename">Name of the structure.</param>
        /// <param name="changematerial">if set to <c>true</c> [changematerial].</param>
        public void DimensionChanged(string structurename, bool changematerial = true)
        {
            string actmaterial = string.Empty;
            string actkatalog = string.Empty;
            string actdimension = string.Empty;
            // The source is the first row of the named structure with ChangeSlope set. When
            // changematerial is true the dimension is left empty, so only catalog and material
            // carry over.
            for (int i = 0; i < this.StructureList.Count; i++)
            {
                StructureData d = this.StructureList[i];
                if (d.ChangeSlope && d.StructureDataName.Equals(structurename))
                {
                    actmaterial = d.Material;
                    actkatalog = d.Katalog;
                    if (!changematerial)
                    {
                        actdimension = d.Dimension;
                    }
                    else
                    {
                        actdimension = string.Empty;
                    }

                    break;
                }
            }

            for (int i = 0; i < this.StructureList.Count; i++)
            {
                StructureData d = this.StructureList[i];
                // With ChangeOrGenerate1 off only rows of the named structure are updated; with it
                // on, every row qualifies.
                if (!d.StructureDataName.Equals(structurename) && !this.ChangeOrGenerate1)
                {
                    continue;
                }

                // A row is updated only if it has a catalog and a material, uses the same catalog
                // as the source and has ChangeSlope set. Without a source actkatalog stays empty,
                // so no row passes this check.
                if (d.Katalog == null || d.Katalog.Length <= 0 || d.Material == null || d.Material.Length <= 0
                    || !d.Katalog.Equals(actkatalog) || !d.ChangeSlope)
                {
                    continue;
                }

                d.SetDimensions(actkatalog, actmaterial, actdimension);
            }
        }

        /// <summary>
        /// The dimension of a structure changed.
        /// </summary>
        /// <param name="structurename">Name of the structure.</param>
        /// <param name="changematerial">if set to <c>true</c> [changematerial].</param>
        public void DimensionChanged_Schacht(string structurename, bool changematerial = true)
        {
            string actmaterial = string.Empty;
            string actkatalog = string.Empty;
            string actdimension = string.Empty;
            // Same procedure for structure parts: the source is the first row of the named
            // structure with Change_Schacht set.
            for (int i = 0; i < this.StructureList.Count; i++)
            {
                StructureData d = this.StructureList[i];
                if (d.Change_Schacht && d.StructureDataName.Equals(structurename))
                {
                    actmaterial = d.Material_Schacht;
                    actkatalog = d.Katalog_Schacht;
                    if (!changematerial)
                    {
                        actdimension = d.Dimension_Schacht;
                    }
                    else
                    {
                        actdimension = string.Empty;
                    }

                    break;
                }
            }

            for (int i = 0; i < this.StructureList.Count; i++)
            {
                StructureData d = this.StructureList[i];
                // ChangeOrGenerate2 widens the update to all rows in the same way.
                if (!d.StructureDataName.Equals(structurename) && !this.ChangeOrGenerate2)
                {
                    continue;
                }

                if (d.Katalog_Schacht == null || d.Katalog_Schacht.Length <= 0 || d.Material_Schacht == null
                    || d.Material_Schacht.Length <= 0 || !d.Katalog_Schacht.Equals(actkatalog)
                    || !d.Change_Schacht)
                {
                    continue;
                }

                d.SetDimensions_Schacht(actkatalog, actmaterial, actdimension);
            }
        }
    }
}
