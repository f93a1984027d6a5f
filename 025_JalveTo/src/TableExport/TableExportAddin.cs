/*
 * Registers the table export as AutoCAD commands, each with a ribbon button whose text, tooltip
 * and icon keys come from the project resources. ExportExcelAll and ExportExcelSingle each create
 * a new TableExport and run SelectAll or SelectOne, so no export state carries over between runs.
 * ExportExcelHelp calls the base class's ShowHelp.
 */
using AutoCAD.Extensions.UI.Runtime;

using Autodesk.AutoCAD.Runtime;

using JalveTo.WPF.Utilities;

using System.Windows.Controls;

using TableExport.Properties;

namespace TableExport
{
    public class TableExportAddin : AutoCADAddin
    {
        public static TableExportAddin Instance { get; private set; }

        /// <summary>
        /// The constructor stores itself in Instance, so Instance refers to the most recently
        /// constructed add-in.
        /// </summary>
        public TableExportAddin() : base(typeof(TableExportAddin)) => Instance = this;

        [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.All), ToolTipKey = nameof(Resources.SingleToolTip), SmallImageKey = nameof(Resources.ExportIcon), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = Orientation.Horizontal)]
        [CommandMethod("ExportExcelAll")]
        public void ExecuteAllTable()
        {
          TableExport tob = new TableExport();
          tob.SelectAll();     
        }
        [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.Single), ToolTipKey = nameof(Resources.SingleToolTip),  SmallImageKey = nameof(Resources.ExportIcon), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation =  Orientation.Horizontal )]
        [CommandMethod("ExportExcelSingle")]
        public void ExecuteTableExportSelect()
        {
            TableExport tob = new TableExport();
            tob.SelectOne();
        }

        [RibbonButtonFromResource(typeof(Resources), TextKey = nameof(Resources.Help), ToolTipKey = nameof(Resources.Help), SmallImageKey = nameof(Resources.question), Size = Autodesk.Windows.RibbonItemSize.Standard, Orientation = Orientation.Horizontal)]
        [CommandMethod("ExportExcelHelp")]
        public void Help() => ShowHelp();
    }
}
