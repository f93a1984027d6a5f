// Strongly typed resources of TableExport.Properties.Resources (the designer file was missing; written from the keys its callers use).
namespace TableExport.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("TableExport.Properties.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get => resourceCulture; set => resourceCulture = value; }

        public static string All => ResourceManager.GetString("All", resourceCulture);
        public static string Single => ResourceManager.GetString("Single", resourceCulture);
        public static string SingleToolTip => ResourceManager.GetString("SingleToolTip", resourceCulture);
        public static string Help => ResourceManager.GetString("Help", resourceCulture);
        public static System.Drawing.Bitmap ExportIcon => (System.Drawing.Bitmap)ResourceManager.GetObject("ExportIcon", resourceCulture);
        public static System.Drawing.Bitmap question => (System.Drawing.Bitmap)ResourceManager.GetObject("question", resourceCulture);
    }
}
