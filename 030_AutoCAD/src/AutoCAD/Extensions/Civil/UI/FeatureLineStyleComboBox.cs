/*
 * Declares a combo box for FeatureLineStyle objects. It hands a new SelectFeatureLineStyle to the
 * generic ComboBox base, and its static constructor calls UpdateMetadata for this type once.
 */
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.Controls;

namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Control for the user to select a FeatureLineStyle object.
  /// </summary>
  public class FeatureLineStyleComboBox: ComboBox<FeatureLineStyle> {
    /// <summary>
    /// Each control gets its own SelectFeatureLineStyle instance.
    /// </summary>
    public FeatureLineStyleComboBox() : base(new SelectFeatureLineStyle()) {
    }
    static FeatureLineStyleComboBox() {
      UpdateMetadata(typeof(FeatureLineStyleComboBox));
    }

  } //endOf Class
}
