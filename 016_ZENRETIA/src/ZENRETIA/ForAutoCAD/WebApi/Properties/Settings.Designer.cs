namespace ZENRETIA.ForAutoCAD.WebApi.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Local")]
        public global::ZENRETIA.ForAutoCAD.WebApi.ZENRETIAServiceType ServiceType {
            get => ((global::ZENRETIA.ForAutoCAD.WebApi.ZENRETIAServiceType)(this["ServiceType"]));
            set => this["ServiceType"] = value;
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Username {
            get => ((string)(this["Username"]));
            set => this["Username"] = value;
        }

        /// <summary>Encrypted (see StringEncryption).</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string Password {
            get => ((string)(this["Password"]));
            set => this["Password"] = value;
        }

        /// <summary>The address of the BIM web service (and its web GUI); this machine.</summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8733/ZENRETIA/BIMService/")]
        public string ServiceAddress {
            get => ((string)(this["ServiceAddress"]));
            set => this["ServiceAddress"] = value;
        }
    }
}
