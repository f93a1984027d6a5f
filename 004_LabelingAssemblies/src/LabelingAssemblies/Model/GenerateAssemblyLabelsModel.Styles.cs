using Autodesk.Civil.ApplicationServices;

namespace LabelingAssemblies.Model;

public partial class GenerateAssemblyLabelsModel
{
  public void SelectStyleByName(string name)
  {
    if (string.IsNullOrEmpty(name)) return;
    // Note labels take general note label styles; a name missing there keeps the selection.
    var styles = CivilApplication.ActiveDocument.Styles.LabelStyles.GeneralNoteLabelStyles;
    if (styles.Contains(name)) SelectedStyleId = styles[name];
  }
}
