// Application settings (user scope) with their defaults.
namespace OKSTRA.Model.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        public static Settings Default => defaultInstance;
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DirectoryDB {
            get { return ((string)(this["DirectoryDB"])); }
            set { this["DirectoryDB"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsSaveMapping {
            get { return ((bool)(this["IsSaveMapping"])); }
            set { this["IsSaveMapping"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int OklabiPrecisionValue {
            get { return ((int)(this["OklabiPrecisionValue"])); }
            set { this["OklabiPrecisionValue"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedDb {
            get { return ((string)(this["SelectedDb"])); }
            set { this["SelectedDb"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Sonstiges")]
        public string Sonstiges {
            get { return ((string)(this["Sonstiges"])); }
            set { this["Sonstiges"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.5")]
        public double wl {
            get { return ((double)(this["wl"])); }
            set { this["wl"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.5")]
        public double wr {
            get { return ((double)(this["wr"])); }
            set { this["wr"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.5")]
        public double hu {
            get { return ((double)(this["hu"])); }
            set { this["hu"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0.5")]
        public double hd {
            get { return ((double)(this["hd"])); }
            set { this["hd"] = value; }
        }
    }
}
