namespace SuperelevationBand.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Achse")]
        public string Alignment {
            get {
                return ((string)(this["Alignment"]));
            }
            set {
                this["Alignment"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string Layer {
            get {
                return ((string)(this["Layer"]));
            }
            set {
                this["Layer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.5")]
        public double Texthoehe {
            get {
                return ((double)(this["Texthoehe"]));
            }
            set {
                this["Texthoehe"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StilFile {
            get {
                return ((string)(this["StilFile"]));
            }
            set {
                this["StilFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LayerFile {
            get {
                return ((string)(this["LayerFile"]));
            }
            set {
                this["LayerFile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string StilFileStandard {
            get {
                return ((string)(this["StilFileStandard"]));
            }
            set {
                this["StilFileStandard"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LayerFileStandard {
            get {
                return ((string)(this["LayerFileStandard"]));
            }
            set {
                this["LayerFileStandard"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActBandstyle {
            get {
                return ((string)(this["ActBandstyle"]));
            }
            set {
                this["ActBandstyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActAlignment {
            get {
                return ((string)(this["ActAlignment"]));
            }
            set {
                this["ActAlignment"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActProfile {
            get {
                return ((string)(this["ActProfile"]));
            }
            set {
                this["ActProfile"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActProfileView {
            get {
                return ((string)(this["ActProfileView"]));
            }
            set {
                this["ActProfileView"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ActLayer {
            get {
                return ((string)(this["ActLayer"]));
            }
            set {
                this["ActLayer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string Layer_Block {
            get {
                return ((string)(this["Layer_Block"]));
            }
            set {
                this["Layer_Block"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AllViews {
            get {
                return ((bool)(this["AllViews"]));
            }
            set {
                this["AllViews"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Belag")]
        public string Belag {
            get {
                return ((string)(this["Belag"]));
            }
            set {
                this["Belag"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RE2012 - FE-1000 - Querneigungsband - Anrampungsneigung [2016]")]
        public string LabelNameSingle {
            get {
                return ((string)(this["LabelNameSingle"]));
            }
            set {
                this["LabelNameSingle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RE2012 - FE-1000 - Querneigungsband in Achsrichtung - Anrampungsneigung [2021]")]
        public string LabelNameDoubleIn {
            get {
                return ((string)(this["LabelNameDoubleIn"]));
            }
            set {
                this["LabelNameDoubleIn"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("RE2012 - FE-1000 - Querneigungsband gegen Achsrichtung - Anrampungsneigung [2021]" +
            "")]
        public string LabelNameDoubleOut {
            get {
                return ((string)(this["LabelNameDoubleOut"]));
            }
            set {
                this["LabelNameDoubleOut"] = value;
            }
        }
    }
}
