namespace ZENRETIA.ForAutoCAD.Mappings.DinSpec.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default => defaultInstance;

        /// <summary>The user's DIN SPEC mapping file; empty: the one beside the add-in.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string UserMappingFilePath {
            get => ((string)(this["UserMappingFilePath"]));
            set => this["UserMappingFilePath"] = value;
        }
    }
}
