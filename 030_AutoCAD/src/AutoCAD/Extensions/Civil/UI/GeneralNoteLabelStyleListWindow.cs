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
using AutoCAD.Extensions.DatabaseServices;


namespace AutoCAD.Extensions.Civil.UI {
  /// <summary>
  /// Window for the user to select a general note LabelStyle object from a list.
  /// </summary>
  public class GeneralNoteLabelStyleListWindow: ListWindow<LabelStyle> {
    /// <summary>
    /// The window lists general note label styles through GeneralNoteLabelStyleListBox.
    /// </summary>
    public GeneralNoteLabelStyleListWindow() : base(new GeneralNoteLabelStyleListBox()) {
    }

  } //endOf Class
}
