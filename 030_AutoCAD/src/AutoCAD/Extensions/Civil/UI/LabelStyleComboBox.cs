/*
 * Declares an abstract combo box for LabelStyle objects. Each subclass supplies the
 * LabelStyleCollection to list, and that collection is wrapped in a SelectLabelStyle, which sorts
 * the styles by name.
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
using AutoCAD.Extensions.DatabaseServices;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Control for the user to select a LabelStyle object.
  /// </summary>
  public abstract class LabelStyleComboBox: ComboBox<LabelStyle> {
    /// <summary>
    /// This constructor is protected, so only derived controls choose the collection.
    /// SelectLabelStyle only stores the collection here and reads it when items are provided.
    /// </summary>
    protected LabelStyleComboBox(LabelStyleCollection labelStyles) : base(new SelectLabelStyle(labelStyles)) {
    }
    static LabelStyleComboBox() {
      UpdateMetadata(typeof(LabelStyleComboBox));
    }


  } //endOf Class
}
