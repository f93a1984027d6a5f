using System.Linq;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using AutoCAD.Extensions;
using AutoCAD.Extensions.Civil.DatabaseServices;
using AutoCAD.Extensions.EditorInput;
using AutoCAD.Extensions.UI.Dialogs;

namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Window for the user to select a FeatureLineStyle object from a list.
  /// </summary>
  public class FeatureLineStyleListWindow: ListWindow<FeatureLineStyle> {
    /// <summary>
    /// The window shows its choices through a FeatureLineStyleListBox, so items and names come from
    /// SelectFeatureLineStyle.
    /// </summary>
    public FeatureLineStyleListWindow() : base(new FeatureLineStyleListBox()) {
    }

    } //endOf Class
}
