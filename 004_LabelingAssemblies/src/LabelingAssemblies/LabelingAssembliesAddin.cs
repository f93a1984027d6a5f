/*
 * AutoCAD add-in with two commands, each also shown as a ribbon button whose text and icon come
 * from the resources. GenerateAssemblyLabels restores the last dialog input and shows the dialog.
 * On OK it deletes the existing assembly labels before creating new ones, so repeated runs don't
 * pile up labels. DeleteAssemblyLabels asks for confirmation before it erases anything.
 */
using System.Windows;
using AutoCAD.Extensions.ApplicationServices;
using AutoCAD.Extensions.UI.Runtime;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using LabelingAssemblies.Model;
using LabelingAssemblies.UI;
using LabelingAssemblies.Properties;

namespace LabelingAssemblies;

public class LabelingAssembliesAddin : AutoCADAddin
{
  public static LabelingAssembliesAddin Instance { get; private set; }

  public LabelingAssembliesAddin() : base(typeof(LabelingAssembliesAddin))
  {
    // The dialog passes Instance to its base class, so the add-in must be constructed before any
    // dialog opens.
    Instance = this;
  }

  [RibbonButtonFromResource(typeof(Resources),
    Size = Autodesk.Windows.RibbonItemSize.Standard,
    Orientation = System.Windows.Controls.Orientation.Horizontal,
    TextKey = nameof(Resources.GenerateRibbonButton),
    SmallImageKey = nameof(Resources.Icon_label_16)
  )]
  [CommandMethod(nameof(GenerateAssemblyLabels))]
  public void GenerateAssemblyLabels()
  {
    // When no saved data can be read, this gives a fresh model with default choices.
    var model = UI.Extensions.DeserializeFormData<GenerateAssemblyLabelsModel>();
    var dlg = new GenerateAssemblyLabelsDialog(model);
    Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.CurrentDocument.HandleException(() =>
    {
      // ShowModalWindow returns a nullable bool; comparing with true treats both false and null as
      // cancel.
      if (Autodesk.AutoCAD.ApplicationServices.Core.Application.ShowModalWindow(dlg) == true)
      {
        LabelHandler.DeleteLabels();
        LabelHandler.GenerateLabels(model.SelectedStyleId, model.SelectedLayerName, model.XOffset, model.YOffset);
      }
    });
  }

  [RibbonButtonFromResource(typeof(Resources),
    Size = Autodesk.Windows.RibbonItemSize.Standard,
    Orientation = System.Windows.Controls.Orientation.Horizontal,
    TextKey = nameof(Resources.DeleteRibbonButton),
    SmallImageKey = nameof(Resources.Icon_delete_16)
  )]
  [CommandMethod(nameof(DeleteAssemblyLabels))]
  public void DeleteAssemblyLabels()
  {
    var result = System.Windows.MessageBox.Show(
      Resources.DeleteConfirmation,
      Resources.DeleteLabelsCaption,
      MessageBoxButton.YesNo,
      MessageBoxImage.Question);

    if (result == MessageBoxResult.Yes)
    {
      LabelHandler.DeleteLabels();
    }
  }


}
