namespace SightDistances.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.8.0.0")]
    internal sealed partial class User : global::System.Configuration.ApplicationSettingsBase {
        
        private static User defaultInstance = ((User)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new User())));
        
        public static User Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DE_Sichtweiten.txt")]
        public string FileNameStoppingDistance {
            get {
                return ((string)(this["FileNameStoppingDistance"]));
            }
            set {
                this["FileNameStoppingDistance"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DE_Schenkellängen.txt")]
        public string FileNameIntersectionSD {
            get {
                return ((string)(this["FileNameIntersectionSD"]));
            }
            set {
                this["FileNameIntersectionSD"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DE_Sichtweitenband.las")]
        public string FileNameLayer {
            get {
                return ((string)(this["FileNameLayer"]));
            }
            set {
                this["FileNameLayer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("DE_Stile für Sichtweitenband_metrisch.dwg")]
        public string FileNameStyle {
            get {
                return ((string)(this["FileNameStyle"]));
            }
            set {
                this["FileNameStyle"] = value;
            }
        }
    }
}
