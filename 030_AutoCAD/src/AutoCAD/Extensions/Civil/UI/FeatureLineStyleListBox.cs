/*
 * Declares a list box for FeatureLineStyle objects. It hands a new SelectFeatureLineStyle to the
 * generic ListBox base, and its static constructor calls UpdateMetadata for this type once.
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
  public class FeatureLineStyleListBox: ListBox<FeatureLineStyle> {
    /// <summary>
    /// Each control gets its own SelectFeatureLineStyle instance.
    /// </summary>
    public FeatureLineStyleListBox() : base(new SelectFeatureLineStyle()) {
    }
    static FeatureLineStyleListBox() {
      UpdateMetadata(typeof(FeatureLineStyleListBox));
    }

  } //endOf Class
}
