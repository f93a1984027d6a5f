// Strongly typed access to the resources in Resources.resx (string texts, placeholder images).
namespace TELNERIO.OKSTRA.UI.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resources() { }
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("TELNERIO.OKSTRA.UI.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
        public static string AccessDenied_Title => ResourceManager.GetString("AccessDenied_Title", resourceCulture);
        public static string BundeslandNotFound_Message => ResourceManager.GetString("BundeslandNotFound_Message", resourceCulture);
        public static string Error_Title => ResourceManager.GetString("Error_Title", resourceCulture);
        public static string FileNotFound_Message => ResourceManager.GetString("FileNotFound_Message", resourceCulture);
        public static string FileNotFound_Throw => ResourceManager.GetString("FileNotFound_Throw", resourceCulture);
        public static string IOError_Message => ResourceManager.GetString("IOError_Message", resourceCulture);
        public static string IOError_Title => ResourceManager.GetString("IOError_Title", resourceCulture);
        public static string MappingError_Title => ResourceManager.GetString("MappingError_Title", resourceCulture);
        public static string NoData_Title => ResourceManager.GetString("NoData_Title", resourceCulture);
        public static string NoObjects_Message => ResourceManager.GetString("NoObjects_Message", resourceCulture);
        public static string Unauthorized_Message => ResourceManager.GetString("Unauthorized_Message", resourceCulture);
        public static string UnexpectedError_Message => ResourceManager.GetString("UnexpectedError_Message", resourceCulture);
        public static string Import => ResourceManager.GetString("Import", resourceCulture);
        public static string Export => ResourceManager.GetString("Export", resourceCulture);
        public static string Mapping => ResourceManager.GetString("Mapping", resourceCulture);
        public static string Datenbank => ResourceManager.GetString("Datenbank", resourceCulture);
        public static string Help => ResourceManager.GetString("Help", resourceCulture);
        public static global::System.Drawing.Bitmap Embankment => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Embankment", resourceCulture);
        public static global::System.Drawing.Bitmap HatchImg => (global::System.Drawing.Bitmap)ResourceManager.GetObject("HatchImg", resourceCulture);
        public static global::System.Drawing.Bitmap LineImg => (global::System.Drawing.Bitmap)ResourceManager.GetObject("LineImg", resourceCulture);
        public static global::System.Drawing.Bitmap SE => (global::System.Drawing.Bitmap)ResourceManager.GetObject("SE", resourceCulture);
        public static global::System.Drawing.Bitmap alignmenthell => (global::System.Drawing.Bitmap)ResourceManager.GetObject("alignmenthell", resourceCulture);
        public static global::System.Drawing.Bitmap corridor => (global::System.Drawing.Bitmap)ResourceManager.GetObject("corridor", resourceCulture);
        public static global::System.Drawing.Bitmap dgm => (global::System.Drawing.Bitmap)ResourceManager.GetObject("dgm", resourceCulture);
        public static global::System.Drawing.Bitmap gelaende => (global::System.Drawing.Bitmap)ResourceManager.GetObject("gelaende", resourceCulture);
        public static global::System.Drawing.Bitmap point => (global::System.Drawing.Bitmap)ResourceManager.GetObject("point", resourceCulture);
        public static global::System.Drawing.Bitmap profile => (global::System.Drawing.Bitmap)ResourceManager.GetObject("profile", resourceCulture);
        public static global::System.Drawing.Bitmap querschnitt => (global::System.Drawing.Bitmap)ResourceManager.GetObject("querschnitt", resourceCulture);
        public static global::System.Drawing.Bitmap texticon => (global::System.Drawing.Bitmap)ResourceManager.GetObject("texticon", resourceCulture);
        public static global::System.Drawing.Bitmap Okstra_Icon_final_import_16 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Okstra_Icon_final_import_16", resourceCulture);
        public static global::System.Drawing.Bitmap Okstra_Icon_final_export_16 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Okstra_Icon_final_export_16", resourceCulture);
        public static global::System.Drawing.Bitmap Okstra_settings_16 => (global::System.Drawing.Bitmap)ResourceManager.GetObject("Okstra_settings_16", resourceCulture);
        public static global::System.Drawing.Bitmap question => (global::System.Drawing.Bitmap)ResourceManager.GetObject("question", resourceCulture);
    }
}
