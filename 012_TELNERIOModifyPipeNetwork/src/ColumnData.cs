/*
 * Holds one report column: its position in the table, its code name, and a running total that
 * grows while the report is built.
 */
using Autodesk.AutoCAD.DatabaseServices;
using TELNERIO.ModifyPipeNetwork.Helpers;
using System.Windows;

namespace TELNERIO.ModifyPipeNetwork
{
    public class ColumnData
    {
        public int ColumnNumber { get; set; }
        public string ColumnName { get; set; }
        public double TotalSum { get; set; }
    }
}
