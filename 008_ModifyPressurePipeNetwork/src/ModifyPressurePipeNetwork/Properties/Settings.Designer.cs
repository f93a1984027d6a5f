namespace ModifyPressurePipeNetwork.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.14.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Pipe-{Counter}")]
        public string PipeNameTemplate {
            get {
                return ((string)(this["PipeNameTemplate"]));
            }
            set {
                this["PipeNameTemplate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int PipeStartingValue {
            get {
                return ((int)(this["PipeStartingValue"]));
            }
            set {
                this["PipeStartingValue"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int PipeIncrement {
            get {
                return ((int)(this["PipeIncrement"]));
            }
            set {
                this["PipeIncrement"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string PipeCounterStyle {
            get {
                return ((string)(this["PipeCounterStyle"]));
            }
            set {
                this["PipeCounterStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Fitting-{NetworkName}-{Counter}")]
        public string FittingNameTemplate {
            get {
                return ((string)(this["FittingNameTemplate"]));
            }
            set {
                this["FittingNameTemplate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int FittingStartingValue {
            get {
                return ((int)(this["FittingStartingValue"]));
            }
            set {
                this["FittingStartingValue"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int FittingIncrement {
            get {
                return ((int)(this["FittingIncrement"]));
            }
            set {
                this["FittingIncrement"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string FittingCounterStyle {
            get {
                return ((string)(this["FittingCounterStyle"]));
            }
            set {
                this["FittingCounterStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int AppurtenancesStartingValue {
            get {
                return ((int)(this["AppurtenancesStartingValue"]));
            }
            set {
                this["AppurtenancesStartingValue"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int AppurtenancesIncrement {
            get {
                return ((int)(this["AppurtenancesIncrement"]));
            }
            set {
                this["AppurtenancesIncrement"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("None")]
        public string AppurtenancesCounterStyle {
            get {
                return ((string)(this["AppurtenancesCounterStyle"]));
            }
            set {
                this["AppurtenancesCounterStyle"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Appurtenances-{NetworkName}-{Counter}")]
        public string AppurtenancesNameTemplate {
            get {
                return ((string)(this["AppurtenancesNameTemplate"]));
            }
            set {
                this["AppurtenancesNameTemplate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public double TangentIntervalLastSelected {
            get {
                return ((double)(this["TangentIntervalLastSelected"]));
            }
            set {
                this["TangentIntervalLastSelected"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double CurveIntervalLastSelected {
            get {
                return ((double)(this["CurveIntervalLastSelected"]));
            }
            set {
                this["CurveIntervalLastSelected"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public string CorridorLayerLastSelected {
            get {
                return ((string)(this["CorridorLayerLastSelected"]));
            }
            set {
                this["CorridorLayerLastSelected"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CodeSetStyleLastSelected {
            get {
                return ((string)(this["CodeSetStyleLastSelected"]));
            }
            set {
                this["CodeSetStyleLastSelected"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ExistingSurfaceLastSelected {
            get {
                return ((string)(this["ExistingSurfaceLastSelected"]));
            }
            set {
                this["ExistingSurfaceLastSelected"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PlanningSurfaceLastSelected {
            get {
                return ((string)(this["PlanningSurfaceLastSelected"]));
            }
            set {
                this["PlanningSurfaceLastSelected"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AssemblyLastSelected {
            get {
                return ((string)(this["AssemblyLastSelected"]));
            }
            set {
                this["AssemblyLastSelected"] = value;
            }
        }
    }
}
