using System.CodeDom.Compiler;
using System.Configuration;

namespace SurfaceLabels.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    public sealed class LabelSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static LabelSettings defaultInstance = ((LabelSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new LabelSettings())));
        
        public static LabelSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CentriodStyleName {
            get {
                return ((string)(this["CentriodStyleName"]));
            }
            set {
                this["CentriodStyleName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ElevationStyleName {
            get {
                return ((string)(this["ElevationStyleName"]));
            }
            set {
                this["ElevationStyleName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SlopeStyleName {
            get {
                return ((string)(this["SlopeStyleName"]));
            }
            set {
                this["SlopeStyleName"] = value;
            }
        }
    }
}
