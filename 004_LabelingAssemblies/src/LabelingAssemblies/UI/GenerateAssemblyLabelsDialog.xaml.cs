/*
 * Modal dialog bound to the model it is given. OK is enabled only while both a style and a layer
 * are chosen. OK and Cancel both save the current input, so the next run shows it again even after
 * a cancel.
 */
using System.Windows.Input;
using AutoCAD.Extensions.UI.Dialogs;
using AutoCAD.Extensions.UI.Runtime;

namespace LabelingAssemblies.UI;

public partial class GenerateAssemblyLabelsDialog : AddinBaseDialog
{
  public Model.GenerateAssemblyLabelsModel DialogData => (Model.GenerateAssemblyLabelsModel)DataContext;

  public GenerateAssemblyLabelsDialog(Model.GenerateAssemblyLabelsModel model)
      : base(LabelingAssembliesAddin.Instance)
  {
    InitializeComponent();
    // The XAML bindings resolve against this model; DialogData casts it back.
    DataContext = model;
  }

  public override void CanOk(object sender, CanExecuteRoutedEventArgs e)
  {
    e.CanExecute = !((Model.GenerateAssemblyLabelsModel)DataContext).SelectedStyleId.IsNull
      && !((Model.GenerateAssemblyLabelsModel)DataContext).SelectedLayerId.IsNull;
  }

  public override void OnOk(object sender, ExecutedRoutedEventArgs e)
  {
    DialogData.SerializeFormData<Model.GenerateAssemblyLabelsModel>();
    base.OnOk(sender, e);
  }

  public override void OnCancel(object sender, ExecutedRoutedEventArgs e)
  {
    DialogData.SerializeFormData<Model.GenerateAssemblyLabelsModel>();
    base.OnCancel(sender, e);
  }

  private void WindowLoaded(object sender, System.Windows.RoutedEventArgs e)
  {
    // Runs once the window is loaded, after it has been sized to its content.
    Extensions.ResizeWindow((System.Windows.Window)sender);
  }
}
