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
using AutoCAD.Extensions.DatabaseServices;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Control for the user to select a general note LabelStyle object.
  /// </summary>
  public class GeneralNoteLabelStyleListBox: LabelStyleListBox {
    /// <summary>
    /// Binds to the active document's general note label styles at construction time only.
    /// </summary>
    public GeneralNoteLabelStyleListBox() : base(CivilApplication.ActiveDocument.Styles.LabelStyles.GeneralNoteLabelStyles) {
    }
  } //endOf Class
}
