// Strongly typed resources of RoadWidening.Properties.Resources (the designer file was missing; written from the keys its callers use).
namespace RoadWidening.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("RoadWidening.Properties.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        public static string Hilfe => ResourceManager.GetString("Hilfe", resourceCulture);
        public static System.Drawing.Bitmap Fahrbahnerweiterung_32_Hilfe => (System.Drawing.Bitmap)ResourceManager.GetObject("Fahrbahnerweiterung_32_Hilfe", resourceCulture);
        public static System.Drawing.Bitmap Fahrbahnerweiterung_32_Hilfe_dark => (System.Drawing.Bitmap)ResourceManager.GetObject("Fahrbahnerweiterung_32_Hilfe_dark", resourceCulture);
    }
}
