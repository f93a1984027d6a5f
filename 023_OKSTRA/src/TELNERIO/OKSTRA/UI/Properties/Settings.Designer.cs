// Application settings (user scope) with their defaults.
namespace TELNERIO.OKSTRA.UI.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        public static Settings Default => defaultInstance;
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AlignmentLabelStyle {
            get { return ((string)(this["AlignmentLabelStyle"])); }
            set { this["AlignmentLabelStyle"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AlignmentStyle {
            get { return ((string)(this["AlignmentStyle"])); }
            set { this["AlignmentStyle"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string AlignmentType {
            get { return ((string)(this["AlignmentType"])); }
            set { this["AlignmentType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CorridorSurfaceStyle {
            get { return ((string)(this["CorridorSurfaceStyle"])); }
            set { this["CorridorSurfaceStyle"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HatchLayer {
            get { return ((string)(this["HatchLayer"])); }
            set { this["HatchLayer"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string HatchPattern {
            get { return ((string)(this["HatchPattern"])); }
            set { this["HatchPattern"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ImportDirectory {
            get { return ((string)(this["ImportDirectory"])); }
            set { this["ImportDirectory"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LineLayer {
            get { return ((string)(this["LineLayer"])); }
            set { this["LineLayer"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PointLabelStyle {
            get { return ((string)(this["PointLabelStyle"])); }
            set { this["PointLabelStyle"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PointLayer {
            get { return ((string)(this["PointLayer"])); }
            set { this["PointLayer"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string PointStyle {
            get { return ((string)(this["PointStyle"])); }
            set { this["PointStyle"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProfileStyle {
            get { return ((string)(this["ProfileStyle"])); }
            set { this["ProfileStyle"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedAlgCatgType {
            get { return ((string)(this["SelectedAlgCatgType"])); }
            set { this["SelectedAlgCatgType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedAlgNetzType {
            get { return ((string)(this["SelectedAlgNetzType"])); }
            set { this["SelectedAlgNetzType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedAligType {
            get { return ((string)(this["SelectedAligType"])); }
            set { this["SelectedAligType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedCrossSectionType {
            get { return ((string)(this["SelectedCrossSectionType"])); }
            set { this["SelectedCrossSectionType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedDgmBreakLineType {
            get { return ((string)(this["SelectedDgmBreakLineType"])); }
            set { this["SelectedDgmBreakLineType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedDgmPointType {
            get { return ((string)(this["SelectedDgmPointType"])); }
            set { this["SelectedDgmPointType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedDgmType {
            get { return ((string)(this["SelectedDgmType"])); }
            set { this["SelectedDgmType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedEmbankmentType {
            get { return ((string)(this["SelectedEmbankmentType"])); }
            set { this["SelectedEmbankmentType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedHatchType {
            get { return ((string)(this["SelectedHatchType"])); }
            set { this["SelectedHatchType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedLineType {
            get { return ((string)(this["SelectedLineType"])); }
            set { this["SelectedLineType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedPointType {
            get { return ((string)(this["SelectedPointType"])); }
            set { this["SelectedPointType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedProfType {
            get { return ((string)(this["SelectedProfType"])); }
            set { this["SelectedProfType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedSpurType {
            get { return ((string)(this["SelectedSpurType"])); }
            set { this["SelectedSpurType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedTextType {
            get { return ((string)(this["SelectedTextType"])); }
            set { this["SelectedTextType"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SurfaceStyle {
            get { return ((string)(this["SurfaceStyle"])); }
            set { this["SurfaceStyle"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TextLayer {
            get { return ((string)(this["TextLayer"])); }
            set { this["TextLayer"] = value; }
        }
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TextStyle {
            get { return ((string)(this["TextStyle"])); }
            set { this["TextStyle"] = value; }
        }
    }
}
