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
  public class GeneralNoteLabelStyleComboBox: LabelStyleComboBox {
    /// <summary>
    /// Reads the active Civil document once, at construction. Switching drawings later does not
    /// change the collection this control lists.
    /// </summary>
    public GeneralNoteLabelStyleComboBox() : base(CivilApplication.ActiveDocument.Styles.LabelStyles.GeneralNoteLabelStyles) {
    }

    } //endOf Class
}
