using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;

namespace LabelingAssemblies.Properties;

[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.13.0.0")]
internal sealed class Settings : ApplicationSettingsBase
{
  private static Settings defaultInstance = (Settings)Synchronized(new Settings());

  public static Settings Default => defaultInstance;

  [ApplicationScopedSetting]
  [DebuggerNonUserCode]
  [DefaultSettingValue("Standard")]
  public string DefaultStyle => (string)this["DefaultStyle"];
}
