/*
 * Holds the dialog's choices: label style, layer and the X/Y offsets. It is saved to and read back
 * from XML between runs. The object ids are XmlIgnore'd, so style and layer are stored by name.
 * The init setters turn a stored name back into an id in the active drawing.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.Aec.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using LabelingAssemblies.UI;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using ApplicationServices = Autodesk.AutoCAD.ApplicationServices;

namespace LabelingAssemblies.Model;

public partial class GenerateAssemblyLabelsModel : INotifyPropertyChanged
{
  [XmlIgnore]
  public ObjectId<LabelStyle> SelectedStyleId { get; set; }

  public string SelectedStyleName
  {
    // Reading the name opens the style object; it returns null while no style is chosen.
    get => SelectedStyleId.IsNull ? null : SelectedStyleId.Object.Name;
    init => SelectStyleByName(value);
  }

  [XmlIgnore]
  public ObjectId<LayerTableRecord> SelectedLayerId { get; set; }

  public string SelectedLayerName
  {
    get => SelectedLayerId.IsNull ? null : SelectedLayerId.Object.Name;
    init => SelectLayerByName(value);
  }

  public double XOffset { get; set; }
  public double YOffset { get; set; }

  public GenerateAssemblyLabelsModel()
  {
    // The defaults are the configured style (its setting default is "Standard") and layer "0". A
    // name that can't be found leaves the id null, which keeps the dialog's OK disabled.
    SelectStyleByName(Properties.Settings.Default.DefaultStyle);
    SelectLayerByName("0");
  }

  public void SelectLayerByName(string name)
  {
    // A null or empty name is ignored. When the lookup gives a null id, the previous selection is
    // kept.
    if (string.IsNullOrEmpty(name)) return;
    var layerId = ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.HasLayer(name);
    if (!layerId.IsNull) SelectedLayerId = layerId;
  }

  public event PropertyChangedEventHandler PropertyChanged;

  /// <summary>
  /// CallerMemberName fills in the calling property's name when it is called from a setter.
  /// </summary>
  protected void NotifyPropertyChanged([CallerMemberName] string propertyName = default)
  {
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }
}
