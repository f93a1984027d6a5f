/*
 * Keeps the name of a FeatureLineStyle for display, reading it from the drawing inside a
 * transaction.
 */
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
  /// Provides functionality to retrieve the selected FeatureLineStyle object.
  /// </summary>
  public partial class SelectedFeatureLineStyle : SelectedDBObject<FeatureLineStyle> {
    public void UpdateFromObjectId(ObjectId<FeatureLineStyle> featureLineStyleId) {
      // A Null id is skipped, so FeatureLineStyleName keeps its previous value rather than being
      // cleared. Otherwise the style is opened read-only and disposed right after its name is
      // copied.
      if (!featureLineStyleId.IsNull) {
        TransactionHelper.Wrap(
          (Transaction ta) => {
            using (var featureLineStyle = featureLineStyleId.GetObject(ta, OpenMode.ForRead)) {
              this.FeatureLineStyleName = featureLineStyle.Name;
            }
          }, false);
      }
    }
  }
}
