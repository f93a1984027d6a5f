using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.DatabaseServices;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions;
using AutoCAD.Extensions.UI.Controls;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Implements the ISelectedDBObject interface for the LabelStyle.
  /// Provides functionality to retrieve the selected LabelStyle object.
  /// </summary>
  public partial class SelectedLabelStyle: SelectedDBObject<LabelStyle> {

    /// <summary>
    /// A null id is skipped, so the name keeps its previous value. Otherwise only the name is read,
    /// inside a read-only transaction.
    /// </summary>
    public void UpdateFromObjectId(ObjectId<LabelStyle> labelStyleId) {
      if (!labelStyleId.IsNull) {
        TransactionHelper.Wrap(
          (Transaction ta) => {
            // The label style is disposed before the transaction ends.
            using (var labelStyle = labelStyleId.GetObject(ta, OpenMode.ForRead)) {
              this.LabelStyleName = labelStyle.Name;
            }
          }, false);
      }
    }
  } //endOf Class
}
