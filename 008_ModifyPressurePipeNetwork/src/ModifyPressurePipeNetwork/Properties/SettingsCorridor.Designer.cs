namespace ModifyPressurePipeNetwork.Properties {
    
    /// <summary>
    /// Names the corridor work looks for: the subassembly targets for existing and planned ground, and the property
    /// sets and properties of the exported corridor solids, in German and English.
    /// </summary>
    internal sealed partial class SettingsCorridor : global::System.Configuration.ApplicationSettingsBase {
        
        private static SettingsCorridor defaultInstance = ((SettingsCorridor)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new SettingsCorridor())));
        
        public static SettingsCorridor Default => defaultInstance;
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bestandsgelände")]
        public string Bestandsgelaende_DE => (string)this["Bestandsgelaende_DE"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bestandsgelaende")]
        public string Bestandsgelaende_DE_1 => (string)this["Bestandsgelaende_DE_1"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Planungsgelände")]
        public string Planungsgelaende_DE => (string)this["Planungsgelaende_DE"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Planungsgelaende")]
        public string Planungsgelaende_DE_1 => (string)this["Planungsgelaende_DE_1"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Bereichsname")]
        public string Prop_RegionName_DE => (string)this["Prop_RegionName_DE"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Region Name")]
        public string Prop_RegionName_EN => (string)this["Prop_RegionName_EN"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Codename")]
        public string Prop_CodeName_DE => (string)this["Prop_CodeName_DE"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Code Name")]
        public string Prop_CodeName_EN => (string)this["Prop_CodeName_EN"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Profilkörperform-Informationen")]
        public string PropSet_ProfilData_DE => (string)this["PropSet_ProfilData_DE"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Corridor Shape Information")]
        public string PropSet_ProfilData_EN => (string)this["PropSet_ProfilData_EN"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Profilkörpermodell-Informationen")]
        public string PropSet_ModelInformation_DE => (string)this["PropSet_ModelInformation_DE"];
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Corridor Model Information")]
        public string PropSet_ModelInformation_EN => (string)this["PropSet_ModelInformation_EN"];
    }
}
