/*
 * Selects the connecting network by name, using the first entry of ListAnschlussnetz when the name
 * is not in the list.
 */
namespace TELNERIO.ModifyPipeNetwork
{
    #region

    using System;
    using System.Linq;

    #endregion

    public partial class NetWorkData
    {
        /// <summary>
        /// Gets the anschluss.
        /// </summary>
        /// <param name="anschluss">The anschluss.</param>
        public void GetAnschluss(string anschluss)
        {
            if (this.ListAnschlussnetz.Contains(anschluss))
            {
                this.Anschlussnetz = anschluss;
            }
            else
            {
                // ListAnschlussnetz must hold at least one name, or the index throws; each
                // assignment to Anschlussnetz reruns ReadStructures.
                this.Anschlussnetz = this.ListAnschlussnetz[0];
            }
        }
    }
}
