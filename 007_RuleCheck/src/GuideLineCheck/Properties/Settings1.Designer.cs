// User settings of the guideline check (the designer file was missing; written from the keys its callers use).
namespace GuideLineCheck.Properties {
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    public sealed partial class Settings1 : global::System.Configuration.ApplicationSettingsBase {
        private static Settings1 defaultInstance = ((Settings1)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings1())));

        public static Settings1 Default {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ResourceDirectory {
            get { return ((string)(this["ResourceDirectory"])); }
            set { this["ResourceDirectory"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string InitailDirectory {
            get { return ((string)(this["InitailDirectory"])); }
            set { this["InitailDirectory"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AlignmentName {
            get { return ((string)(this["AlignmentName"])); }
            set { this["AlignmentName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProfileName {
            get { return ((string)(this["ProfileName"])); }
            set { this["ProfileName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CorridorName {
            get { return ((string)(this["CorridorName"])); }
            set { this["CorridorName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedGuideLine {
            get { return ((string)(this["SelectedGuideLine"])); }
            set { this["SelectedGuideLine"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CategoryName {
            get { return ((string)(this["CategoryName"])); }
            set { this["CategoryName"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DesignSpeed {
            get { return ((string)(this["DesignSpeed"])); }
            set { this["DesignSpeed"] = value; }
        }
    }
}
