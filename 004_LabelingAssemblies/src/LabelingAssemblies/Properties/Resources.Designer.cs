using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace LabelingAssemblies.Properties;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
public class Resources
{
  private static ResourceManager resourceMan;
  private static CultureInfo resourceCulture;

  internal Resources()
  {
  }

  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public static ResourceManager ResourceManager
  {
    get
    {
      if (resourceMan == null)
      {
        resourceMan = new ResourceManager("LabelingAssemblies.Properties.Resources", typeof(Resources).Assembly);
      }
      return resourceMan;
    }
  }

  [EditorBrowsable(EditorBrowsableState.Advanced)]
  public static CultureInfo Culture
  {
    get => resourceCulture;
    set => resourceCulture = value;
  }

  public static string AddinName => ResourceManager.GetString("AddinName", resourceCulture);

  public static string BasePointOfAssemblyLabel => ResourceManager.GetString("BasePointOfAssemblyLabel", resourceCulture);

  public static string DeleteConfirmation => ResourceManager.GetString("DeleteConfirmation", resourceCulture);

  public static string DeleteLabelsCaption => ResourceManager.GetString("DeleteLabelsCaption", resourceCulture);

  public static string DeleteRibbonButton => ResourceManager.GetString("DeleteRibbonButton", resourceCulture);

  public static string ExistingLabelsWillBeDeleted => ResourceManager.GetString("ExistingLabelsWillBeDeleted", resourceCulture);

  public static string GenerateRibbonButton => ResourceManager.GetString("GenerateRibbonButton", resourceCulture);

  public static System.Drawing.Bitmap Icon_delete_16 => (System.Drawing.Bitmap)ResourceManager.GetObject("Icon_delete_16", resourceCulture);

  public static System.Drawing.Bitmap Icon_delete_16_dark => (System.Drawing.Bitmap)ResourceManager.GetObject("Icon_delete_16_dark", resourceCulture);

  public static System.Drawing.Bitmap Icon_label_16 => (System.Drawing.Bitmap)ResourceManager.GetObject("Icon_label_16", resourceCulture);

  public static System.Drawing.Bitmap Icon_label_16_dark => (System.Drawing.Bitmap)ResourceManager.GetObject("Icon_label_16_dark", resourceCulture);

  public static string LabelingAssemblies => ResourceManager.GetString("LabelingAssemblies", resourceCulture);

  public static string LabelingAssembliesRibbon => ResourceManager.GetString("LabelingAssembliesRibbon", resourceCulture);

  public static string LabelLayerLabel => ResourceManager.GetString("LabelLayerLabel", resourceCulture);

  public static string LabelsDeletedMessage => ResourceManager.GetString("LabelsDeletedMessage", resourceCulture);

  public static string LabelsGeneratedMessage => ResourceManager.GetString("LabelsGeneratedMessage", resourceCulture);

  public static string LabelStyleLabel => ResourceManager.GetString("LabelStyleLabel", resourceCulture);

  public static string PositionLabel => ResourceManager.GetString("PositionLabel", resourceCulture);

  public static string XOffsetLabel => ResourceManager.GetString("XOffsetLabel", resourceCulture);

  public static string YOffsetLabel => ResourceManager.GetString("YOffsetLabel", resourceCulture);
}
